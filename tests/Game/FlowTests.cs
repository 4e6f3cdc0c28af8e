/*
 * Gives the flow tests a shared base that builds scene contents on demand, plus tests of the intro
 * video. FlowTest keeps a map from scene name to a builder action and hooks it into the host, so
 * loading a scene by name runs the builder registered for it; Dispose unhooks it again. Its
 * helpers make components with private fields set before they wake, set up an online room with the
 * local player A, register and load race scenes, and assemble a HUD and map lists. Tests register
 * builders first and then load scenes or step frames, because a scene with no entry is left empty.
 */
using System;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>The objects the game's scenes hold, shared by this folder's tests.</summary>
public abstract class FlowTest : GameTest, IDisposable
{
    /// <summary>
    /// Keyed by scene name; registering a name again replaces the earlier builder, and that
    /// replacement runs on the next load of that scene.
    /// </summary>
    protected readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

    protected FlowTest()
    {
        Host.SceneBuilder = scene =>
        {
            if (Scenes.TryGetValue(scene.name, out Action build))
            {
                build();
            }
        };
    }

    /// <summary>
    /// The class names IDisposable again, so the interface's Dispose reaches this method, which
    /// clears the builder hook before GameTest's own cleanup runs.
    /// </summary>
    public new void Dispose()
    {
        Host.SceneBuilder = null;
        base.Dispose();
    }

    protected static string ActiveScene => SceneManager.GetActiveScene().name;

    protected static TMP_Text NewText(string name = "Text")
    {
        return new GameObject(name).AddComponent<TextMeshProUGUI>();
    }

    /// <summary>Adds a script to a new object with its serialized fields set before Awake, as a scene file does.</summary>
    protected static T NewObject<T>(string name, params (string field, object value)[] fields) where T : Component
    {
        GameObject gameObject = new GameObject(name);
        // Unity does not call Awake on a component added to an inactive object, so the fields set
        // below are in place when SetActive(true) wakes it.
        gameObject.SetActive(false);
        T component = gameObject.AddComponent<T>();
        foreach ((string field, object value) in fields)
        {
            Set(component, field, value);
        }
        gameObject.SetActive(true);
        return component;
    }

    /// <summary>The main menu scene's launcher, with its error and version texts.</summary>
    protected static Launcher NewLauncher()
    {
        return NewObject<Launcher>("Launcher",
            ("_joinFailedText", NewText("Join failed")),
            ("_spectateFailedText", NewText("Spectate failed")),
            ("_gameVersionText", NewText("Version")));
    }

    /// <summary>The local player "A" hosts an online room with the course list; the named remote players join; all race (mode Player).</summary>
    protected static void OnlineRoom(string[] courses, params string[] others)
    {
        // Set before connecting, so the local player's nickname is "A", which Player("A") looks
        // up.
        PhotonNetwork.NickName = "A";
        PhotonNetwork.ConnectUsingSettings();
        // Each network call is followed by a step so that its callback arrives before the next
        // call.
        Host.Step(1);
        Hashtable props = new Hashtable { { "Courses", courses }, { "CourseNr", 0 }, { "Game mode", "Multiplayer" } };
        // PublishUserId lets the other clients see the players' UserId, which ResultOfB sends in
        // its RPC.
        PhotonNetwork.CreateRoom("Room", new RoomOptions { MaxPlayers = 20, PublishUserId = true, CustomRoomProperties = props });
        Host.Step(1);
        PlayerModeExtension.SetToPlayer(PhotonNetwork.LocalPlayer);
        foreach (string name in others)
        {
            Host.RemotePlayerJoins(name, new Hashtable { { "mode", "Player" } });
        }
        // A step lets the joins arrive before PlayerUtility is created, so it finds every player.
        Host.Step(1);
        NewObject<PlayerUtility>("Player utility");
    }

    protected static IPlayer Player(string name)
    {
        return PlayerUtility.GetPlayers().Find(p => p.NickName == name);
    }

    /// <summary>Loads a race scene holding the game manager (with its race starter) and the given objects; a remote master loads it for the room.</summary>
    protected GameManager RaceScene(string name, CourseOptions courses = null, Action build = null, Player master = null)
    {
        // Stays null until the scene's builder runs, so the returned manager is set only if the
        // load has built the scene by the time this method returns.
        GameManager manager = null;
        Scenes[name] = () =>
        {
            build?.Invoke();
            GameObject gameObject = new GameObject("Game manager");
            // Kept inactive so that _courses is set before RaceStarter and GameManager wake.
            gameObject.SetActive(false);
            gameObject.AddComponent<RaceStarter>();
            manager = gameObject.AddComponent<GameManager>();
            Set(manager, "_courses", courses);
            gameObject.SetActive(true);
        };
        if (master == null)
        {
            Host.LoadScene(name);
        }
        else
        {
            // The remote master starts the load for the room, and one step lets it reach this
            // client.
            Host.RemoteLoadLevel(master, name);
            Host.Step(1);
        }
        return manager;
    }

    /// <summary>The race overlay with its stopwatch and the given scoreboard.</summary>
    protected static HUD NewHud(IScoreDisplay scoreboard)
    {
        TMP_Text countdown = NewText("Countdown");
        countdown.transform.SetParent(new GameObject("Countdown panel").transform);
        // The penalty panel starts hidden and slides along x.
        HideableSidePanel penaltyPanel = NewObject<HideableSidePanel>("Penalty panel", ("_startHidden", (object)true), ("_hideDirection", new Vector2(1, 0)));
        Stopwatch stopwatch = NewObject<Stopwatch>("Stopwatch",
            ("_minutesDisplay", NewText("Minutes")), ("_secondsDisplay", NewText("Seconds")), ("_decimalsDisplay", NewText("Decimals")),
            ("_penaltyPanel", penaltyPanel), ("_penaltyDisplay", NewText("Penalty")), ("_countdownDisplay", countdown));
        HUD hud = NewObject<HUD>("HUD", ("_stopWatch", stopwatch), ("_scoreboard", scoreboard));
        stopwatch.transform.SetParent(hud.transform);
        return hud;
    }

    /// <summary>
    /// Each pair becomes a map for one scene: ("Slalom", 2) gives a map named "Slalom map" that
    /// holds the scene "Slalom" and allows up to 2 players. Every map is added to the slalom list.
    /// </summary>
    protected static CourseOptions Maps(params (string scene, int maxPlayers)[] maps)
    {
        CourseOptions options = ScriptableObject.CreateInstance<CourseOptions>();
        foreach ((string scene, int maxPlayers) in maps)
        {
            MapData map = ScriptableObject.CreateInstance<MapData>();
            map.UniqueName = scene + " map";
            map.SceneNames = new[] { scene };
            map.MaxPlayerCount = maxPlayers;
            options.slalomData.Add(map);
        }
        return options;
    }

    /// <summary>
    /// The text currently on the loading screen's message, used to check loading messages.
    /// </summary>
    protected static string MessageShown => Get<TMP_Text>(LoadingScreen.Instance, "_message").text;
}

public class FlowTests : FlowTest
{
    [Fact]
    public void IntroVideoEndingShowsTheWelcomeScreenThenTheMainMenu()
    {
        // The saved music volume must reach the intro video's audio source.
        PlayerPrefs.SetFloat(AudioManager.MUSIC_VOLUME_KEY, 0.7f);
        IntroVideo intro = null;
        Scenes["Intro Video scene"] = () =>
        {
            NewLoadingScreen();
            intro = new GameObject("Intro video").AddComponent<IntroVideo>();
        };
        new GameObject("Startup").AddComponent<Startup>();
        // The Startup object loads the intro scene within two steps.
        Host.Step(2);
        Assert.Equal("Intro Video scene", ActiveScene);
        Assert.Equal(0.7f, intro.GetComponent<AudioSource>().volume);
        Assert.EndsWith("Energy_Boat_Challenge_Intro.mp4", intro.GetComponent<VideoPlayer>().url);

        // EndVideo returns true here because the video is still playing, and false once it has
        // been stopped, as the skip test shows.
        Assert.True(Host.EndVideo(intro.GetComponent<VideoPlayer>()));
        Host.Step(60);
        Assert.Equal("Intro Video scene", ActiveScene);
        // After 60 steps the scene has not yet changed, but the welcome screen is already fading
        // in.
        Assert.True(Get<CanvasGroup>(LoadingScreen.Instance, "_welcomeScreen").alpha > 0.3f);
        Host.Step(70);

        Assert.Equal("Main Menu scene", ActiveScene);
        // The loading screen made in the intro scene still exists after the main menu has loaded.
        Assert.NotNull(LoadingScreen.Instance);
    }

    [Fact]
    public void SkippingTheIntroStopsTheVideoAndGoesToTheMainMenu()
    {
        Scenes["Intro Video scene"] = () => NewLoadingScreen();
        Host.LoadScene("Intro Video scene");
        IntroVideo intro = new GameObject("Intro video").AddComponent<IntroVideo>();
        Host.Step(1);

        intro.Skip();
        // Skip has already stopped the video, so there is nothing left for EndVideo to end.
        Assert.False(Host.EndVideo(intro.GetComponent<VideoPlayer>()));
        Host.Step(130);

        Assert.Equal("Main Menu scene", ActiveScene);
    }
}
