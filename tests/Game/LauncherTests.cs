/*
 * Tests the main menu's launcher. The constructor registers a main menu builder that creates a
 * launcher and a menu wired to it, loads that scene and steps once, so each test starts with _menu
 * and _launcher set. The tests call the menu's setters and its host, join, offline or campaign
 * actions, step frames while the network calls finish, and then read the room's custom properties,
 * the launcher's texts and the active scene. A reload of the main menu runs the builder again and
 * replaces both fields.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

public class LauncherTests : FlowTest
{
    private MainMenu _menu;
    private Launcher _launcher;

    public LauncherTests()
    {
        Scenes["Main Menu scene"] = () =>
        {
            _launcher = NewLauncher();
            _menu = NewObject<MainMenu>("Main menu", ("_launcher", _launcher));
        };
        NewLoadingScreen();
        Host.LoadScene("Main Menu scene");
        Host.Step(1);
    }

    private static Hashtable RoomProperties => PhotonNetwork.CurrentRoom.CustomProperties;

    private string JoinFailedText => Get<TMP_Text>(_launcher, "_joinFailedText").text;

    [Fact]
    public void MenuShowsTheVersionAndClearsTheLocalPlayersProperties()
    {
        // The local player's "place" property must be gone once the menu scene has loaded again.
        PhotonNetwork.LocalPlayer.SetCustomProperties(new Hashtable { { "place", 3 } });
        Host.Step(1);
        Host.LoadScene("Main Menu scene");
        Host.Step(2);

        Assert.Equal("Version: " + Application.version, Get<TMP_Text>(_launcher, "_gameVersionText").text);
        Assert.True(PhotonNetwork.AutomaticallySyncScene);
        // The reload built a new launcher, and Launcher.Instance must point to it.
        Assert.Same(_launcher, Launcher.Instance);
        Assert.False(PhotonNetwork.LocalPlayer.CustomProperties.ContainsKey("place"));
    }

    [Fact]
    public void PlayingOfflineOpensALocalRoomAndLoadsTheBuildingScene()
    {
        // The championship course list is set first, so the offline room gets five courses.
        _menu.SetChampionshipCoursesOffline();
        _menu.PlayOffline();
        Host.Step(2);

        Assert.True(PhotonNetwork.OfflineMode);
        Assert.True(PhotonNetwork.InRoom);
        Assert.StartsWith("Get ready to build your boat", MessageShown);
        Assert.Equal(new[] { "Speed record", "Manoeuvrability", "Slalom", "Championship setup scene", "Championship" }, RoomProperties["Courses"]);
        Assert.Equal(0, RoomProperties["CourseNr"]);
        // An offline room allows one player and no spectators, with 300 as the build time.
        Assert.Equal(1, RoomProperties["MaxPlayers"]);
        Assert.Equal(0, RoomProperties["MaxSpectators"]);
        Assert.Equal(300, RoomProperties["BuildTime"]);
        Assert.Equal("Multiplayer", RoomProperties["Game mode"]);
        Assert.True(PhotonNetwork.LocalPlayer.IsPlayer());

        Host.Step(90);
        Assert.Equal("Building scene", ActiveScene);
    }

    [Fact]
    public void PlayingTheCampaignLoadsTheCampaignSceneUnderTheSavedNickname()
    {
        // The saved nickname becomes the network nickname once the campaign starts.
        NewObject<SaveManager>("Save manager").SaveNickname("Ada");
        _menu.PlayCampaign();
        Host.Step(90);

        Assert.Equal("Campaign scene", ActiveScene);
        Assert.Equal("Ada", PhotonNetwork.NickName);
        Assert.Equal("Campaign", RoomProperties["Game mode"]);
        Assert.Empty((string[])RoomProperties["Courses"]);
        Assert.True(RoomPropertiesUtility.IsCampaignMode());
    }

    [Fact]
    public void HostingWithACodeCreatesAHiddenRoomAndLoadsTheLobby()
    {
        _menu.SetRoomCode("ABCD");
        // Counts and build time are given as strings and appear in the room properties as the
        // numbers 4, 2 and 120.
        _menu.SetPlayerCount("4");
        _menu.SetSpectatorCount("2");
        _launcher.SetBuildTimeAsString("120");
        // Picking Slalom as the single race puts "Speed record" before it in the course list.
        _launcher.SetSingleRaceCourseWithSpeedRecord("Slalom");
        _menu.HostGame();
        Host.Step(3);

        Assert.True(PhotonNetwork.InRoom);
        Assert.False(PhotonNetwork.OfflineMode);
        Room room = PhotonNetwork.CurrentRoom;
        Assert.Equal("ABCD", room.Name);
        Assert.False(room.IsVisible);
        Assert.Equal(new[] { "Speed record", "Slalom" }, RoomProperties["Courses"]);
        Assert.Equal(4, RoomProperties["MaxPlayers"]);
        Assert.Equal(2, RoomProperties["MaxSpectators"]);
        Assert.Equal(120, RoomProperties["BuildTime"]);
        // The code is remembered both in ReconnectHelper and in the "Last room" player pref.
        Assert.Equal("ABCD", ReconnectHelper.LastRoomCode);
        Assert.Equal("ABCD", PlayerPrefs.GetString("Last room"));

        Host.Step(90);
        Assert.Equal("Lobby Menu scene", ActiveScene);

        // Dropped while a guest stays, the player joins with the same code and takes its place again.
        Host.RemotePlayerJoins("Guest");
        // Recorded before leaving, so rejoining can be checked to restore the same actor number.
        int actor = PhotonNetwork.LocalPlayer.ActorNumber;
        Host.LoadScene("Main Menu scene");
        Host.Step(2);
        _menu.SetRoomCode("ABCD");
        _menu.JoinGame();
        Host.Step(4);
        Assert.True(PhotonNetwork.InRoom);
        Assert.Equal(actor, PhotonNetwork.LocalPlayer.ActorNumber);
    }

    [Fact]
    public void JoiningAMissingRoomShowsAnErrorForAWhileAndDisconnects()
    {
        _menu.SetRoomCode("NONE");
        _menu.JoinGame();
        Host.Step(4);

        Assert.False(PhotonNetwork.InRoom);
        Assert.False(PhotonNetwork.IsConnected);
        // The error is shown, the client disconnects, and the remembered room code is cleared.
        Assert.Equal("No game is available with this code.", JoinFailedText);
        Assert.True(Get<TMP_Text>(_launcher, "_joinFailedText").gameObject.activeSelf);
        Assert.Equal("", ReconnectHelper.LastRoomCode);

        // 125 steps later both error texts are hidden again.
        Host.Step(125);
        Assert.False(Get<TMP_Text>(_launcher, "_joinFailedText").gameObject.activeSelf);
        Assert.False(Get<TMP_Text>(_launcher, "_spectateFailedText").gameObject.activeSelf);
    }

    [Fact]
    public void JoiningWithoutCodeWhenNoRoomIsOpenShowsAnError()
    {
        _menu.JoinGame();
        Host.Step(4);

        Assert.False(PhotonNetwork.InRoom);
        Assert.False(PhotonNetwork.IsConnected);
        // Joining without a code when no room is open gives its own message and also disconnects.
        Assert.Equal("No open game is available.", JoinFailedText);
    }

    [Fact]
    public void JoiningWithoutCodeEntersAnOpenRoom()
    {
        // Only a visible room can be found without a code.
        Host.RemoteCreateRoom("Host", "Open room", new RoomOptions { MaxPlayers = 4, IsVisible = true });
        _menu.JoinGame();
        Host.Step(3);

        Assert.True(PhotonNetwork.InRoom);
        Assert.Equal("Open room", PhotonNetwork.CurrentRoom.Name);
    }
}
