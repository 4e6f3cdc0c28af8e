/*
 * Tests the main menu flow: opening it fades out the welcome screen and starts the music,
 * single-race and single-player choices fill the launcher's course list, leaving and pausing work
 * offline, and a room can be spectated by its shared code. Most tests build the Launcher and the
 * MainMenu that points at it through NewMenu, then read the launcher's private _courses array to
 * see what a choice produced. Timed waits use Seconds, so they are counted in frames.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : MenusTests
{
    /// <summary>
    /// Creates the Launcher with its two failure texts and a MainMenu wired to it, then steps one
    /// frame so both have started before a test drives them.
    /// </summary>
    private static (MainMenu, Launcher) NewMenu()
    {
        Launcher launcher = Build<Launcher>("_joinFailedText", Text(), "_spectateFailedText", Text());
        MainMenu menu = Build<MainMenu>("_launcher", launcher);
        Host.Step(1);
        return (menu, launcher);
    }

    private static string[] Courses(Launcher launcher) => Get<string[]>(launcher, "_courses");

    [Fact]
    public void OpeningTheMainMenuFadesOutTheWelcomeScreenPlaysTheMusicAndMakesTheLocalPlayerAPlayer()
    {
        LoadingScreen loading = NewLoadingScreen();
        CanvasGroup welcome = Get<CanvasGroup>(loading, "_welcomeScreen");
        welcome.alpha = 1;
        AudioManager audio = Build<AudioManager>("_musicSource", Add<AudioSource>(), "_effectSource", Add<AudioSource>());
        AudioClip music = new AudioClip();
        Build<MainMenu>("_music", music);

        // Seconds(1.5f) is 91 steps: the welcome screen is still fully opaque then, and it is gone
        // after 2.5 more seconds, 4 in all.
        Host.Step(Seconds(1.5f));
        Assert.Equal(1, welcome.alpha);
        Host.Step(Seconds(2.5f));

        Assert.Equal(0, welcome.alpha);
        Assert.False(welcome.blocksRaycasts);
        Assert.Same(music, Get<AudioSource>(audio, "_musicSource").clip);
        // Opening the menu also sets the local player's role to player.
        Assert.True(PhotonNetwork.LocalPlayer.IsPlayer());
    }

    [Fact]
    public void ASingleRaceIsTheCourseChosenInTheDropdown()
    {
        (MainMenu menu, Launcher launcher) = NewMenu();
        var dropdown = Dropdown("Speed record", "Slalom", "Championship");
        // The listener passes the dropdown itself, so SetSingleRaceCourse reads its current option
        // text; index 1 gives the single course "Slalom".
        dropdown.onValueChanged.AddListener(_ => menu.SetSingleRaceCourse(dropdown));

        Host.Choose(dropdown, 1);

        Assert.Equal(new[] { "Slalom" }, Courses(launcher));
    }

    [Fact]
    public void TheChampionshipSingleRaceGoesOnFromTheSetupSceneToTheChampionship()
    {
        NewLoadingScreen();
        (MainMenu menu, Launcher launcher) = NewMenu();
        var dropdown = Dropdown("Speed record", "Slalom", "Championship");
        dropdown.onValueChanged.AddListener(_ => menu.SetSingleRaceCourse(dropdown));
        Host.Choose(dropdown, 2);
        // Once the offline room exists, CourseNr is set to 1 before the setup component loads the
        // next scene, and the test expects that scene to be the Championship.
        menu.PlayOffline();
        Host.Step(1);
        PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { "CourseNr", 1 } });
        Host.Step(1);

        Add<ChampionshipSetup>().LoadChampionshipScene();
        Host.Step(1);

        Assert.Equal("Championship", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheSinglePlayerTabPresetsTheChampionshipAndLeavesOnlyTheSingleRaceButtonToPress()
    {
        (MainMenu menu, Launcher launcher) = NewMenu();
        Button championship = Add<Button>(), single = Add<Button>();
        single.interactable = false;

        // Building the single-player tab is enough to preset five courses from speed record to
        // championship, disable the championship button and re-enable the single-race button that
        // the test had disabled.
        Build<SinglePlayerMenu>("_mainMenu", menu, "_championshipButton", championship, "_singleRaceButton", single);

        Assert.Equal(new[] { "Speed record", "Manoeuvrability", "Slalom", "Championship setup scene", "Championship" }, Courses(launcher));
        Assert.False(championship.interactable);
        Assert.True(single.interactable);
    }

    [Fact]
    public void QuitEndsTheApplication()
    {
        (MainMenu menu, _) = NewMenu();

        menu.Quit();

        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void LeavingAnOfflineGameFadesInAndLoadsTheMainMenu()
    {
        NewLoadingScreen();
        Host.LoadScene("Building scene");
        OfflineGameMenu menu = Add<OfflineGameMenu>();

        // The fade runs before the scene change, so right after the call the building scene is
        // still active; a second later the main menu has loaded.
        menu.ReturnToMainMenu();
        Assert.Equal("Building scene", SceneManager.GetActiveScene().name);
        Host.Step(Seconds(1));

        Assert.Equal("Main Menu scene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ThePausePanelStopsTimeOnlyOffline()
    {
        GameObject panel = new GameObject("Pause panel");
        panel.SetActive(false);
        // The panel is inactive while the controller is added, so its enable logic first runs at
        // the next SetActive(true).
        panel.AddComponent<PauseController>();

        panel.SetActive(true);
        // Outside a room, opening the pause panel leaves time running.
        Assert.Equal(1, Time.timeScale);

        OfflineRoom(new Hashtable());
        // The panel is switched off and on again so that its enable logic runs inside the offline
        // room, where it stops time; closing it restores a time scale of 1.
        panel.SetActive(false);
        panel.SetActive(true);
        Assert.Equal(0, Time.timeScale);
        panel.SetActive(false);
        Assert.Equal(1, Time.timeScale);
    }

    /// <summary>
    /// Builds the spectate panel under a root whose MenuContext holds the shared code, after saving
    /// "Ann" as the nickname. The panel stays inactive until all four fields are set, so when
    /// enabled it can fill them from the code and the saved name.
    /// </summary>
    private static SpectateGameMenuController Spectate(string code)
    {
        NewMenu();
        PlayerPrefs.SetString("PlayerName", "Ann");
        GameObject root = new GameObject("Menus");
        root.AddComponent<MenuContext>().RoomCode = code;
        GameObject panel = new GameObject("Spectate");
        panel.SetActive(false);
        panel.transform.SetParent(root.transform);
        SpectateGameMenuController menu = panel.AddComponent<SpectateGameMenuController>();
        Set(menu, "_roomCodeInputField", Add<TMP_InputField>());
        Set(menu, "_nicknameInputField", Add<TMP_InputField>());
        Set(menu, "_spectateButton", Add<Button>());
        Set(menu, "_errorText", Text());
        panel.SetActive(true);
        return menu;
    }

    [Fact]
    public void SpectatingJoinsTheRoomOfTheSharedCodeAsASpectatorWithTheSavedNickname()
    {
        Host.RemoteCreateRoom("Host", "WXYZ", new Photon.Realtime.RoomOptions { IsVisible = false });
        SpectateGameMenuController menu = Spectate("WXYZ");
        TMP_InputField nickname = Get<TMP_InputField>(menu, "_nicknameInputField");
        Button spectate = Get<Button>(menu, "_spectateButton");
        // Both fields are prefilled: the code from MenuContext and the nickname from PlayerPrefs.
        Assert.Equal(("WXYZ", "Ann"), (Get<TMP_InputField>(menu, "_roomCodeInputField").text, nickname.text));

        // An empty nickname disables the spectate button and shows the error text.
        Host.EndEdit(nickname, "");
        Assert.False(spectate.interactable);
        Assert.True(Get<TMP_Text>(menu, "_errorText").gameObject.activeSelf);
        Host.EndEdit(nickname, "Bob");
        Host.Click(spectate);
        // After three steps the join has finished; the edited nickname is both the Photon nickname
        // and the saved preference, and the local player is a spectator.
        Host.Step(3);

        Assert.Equal("WXYZ", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal("Bob", PhotonNetwork.LocalPlayer.NickName);
        Assert.Equal("Bob", PlayerPrefs.GetString("PlayerName", ""));
        Assert.True(PhotonNetwork.LocalPlayer.IsSpectator());
    }

    [Fact]
    public void AFailedSpectateJoinShowsTheServersMessage()
    {
        // No room named NONE was created, so the join fails.
        SpectateGameMenuController menu = Spectate("NONE");

        Host.Click(Get<Button>(menu, "_spectateButton"));
        Host.Step(3);

        Assert.False(PhotonNetwork.InRoom);
        // The error text is only checked to be non-empty, since its wording comes from the server.
        Assert.NotEqual("", Get<TMP_Text>(menu, "_errorText").text);
    }
}
