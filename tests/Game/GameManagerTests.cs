/*
 * Tests how GameManager moves between races, loads the podium, reloads, leaves a room and handles
 * players who leave. Board is a scoreboard that keeps every result it receives so the tests can
 * read them. Every test uses the same two maps, "Speed record" for up to 8 players and "Slalom"
 * for up to 2, and the constructor registers a Slalom builder so that when the manager moves on to
 * that course it gets a race scene with these maps. Most tests open an online room, load a race
 * scene, call a manager method, and then step frames until the scene or the room properties
 * change.
 */
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class GameManagerTests : FlowTest
{
    /// <summary>A scoreboard that keeps what it is given.</summary>
    private class Board : IScoreDisplay
    {
        public readonly List<PlayerResult> Results = new List<PlayerResult>();
        public override void AddPlayerResult(IPlayer player, PlayerResult result) => Results.Add(result);
        public override void Show(float fadeTime = 1) { }
        public override void Hide(float fadeTime = 1) { }
        public override void Toggle(float fadeTime = 1) { }
        public override void CheckItemCount() { }
        public override void AddAllPlayersReadyListener(UnityAction<List<string>> listener) { }
    }

    private readonly CourseOptions _maps = Maps(("Speed record", 8), ("Slalom", 2));

    public GameManagerTests()
    {
        NewLoadingScreen();
        Scenes["Slalom"] = () => RaceScene("Slalom", _maps);
    }

    /// <summary>
    /// Reads one of the current room's custom properties.
    /// </summary>
    private static object Room(string key) => PhotonNetwork.CurrentRoom.CustomProperties[key];

    [Fact]
    public void FinishedRacesLoadTheNextCourseThenThePodium()
    {
        OnlineRoom(new[] { "Speed record", "Slalom" }, "B");
        GameManager manager = RaceScene("Speed record", _maps);
        Host.Step(1);
        Assert.Equal("Speed record", GameManager.CourseName);
        // Both A and B count as starting players.
        Assert.Equal(2, GameManager.StartingPlayerCount);

        manager.OnAllPlayersFinished();
        Host.Step(90);
        Assert.Equal("Slalom", ActiveScene);
        // Moving to the second course raises the room's course index from 0 to 1.
        Assert.Equal(1, Room("CourseNr"));

        GameManager.Instance.OnAllPlayersFinished();
        Host.Step(2);
        // Finishing the last course shows the loading message before the podium loads.
        Assert.StartsWith("Finishing race", MessageShown);
        Host.Step(90);
        Assert.Equal("Podium", ActiveScene);
    }

    [Fact]
    public void PlayersBeyondTheNextMapsLimitBecomeSpectators()
    {
        OnlineRoom(new[] { "Speed record", "Slalom" }, "B", "C");
        GameManager manager = RaceScene("Speed record", _maps);
        GameManager.SetInitialPlaces();
        // With three players this sets the desired count to 2.
        GameManager.SetDesiredPlayerCountToSmallestPo2();
        Assert.Equal(2, GameManager.DesiredPlayerCount);
        // Set to 3 so the test can show LoadNextRace bringing it down to the Slalom map's limit of
        // 2.
        GameManager.DesiredPlayerCount = 3;

        manager.LoadNextRace();

        Assert.Equal(2, GameManager.DesiredPlayerCount);
        Assert.True(Player("A").IsPlayer() && Player("B").IsPlayer());
        // C is beyond that limit of 2, so C is made a spectator while A and B keep racing.
        Assert.True(Player("C").IsSpectator());
        Assert.Equal(2, GameManager.GetPlayerCount());
    }

    [Fact]
    public void ReloadingGoesThroughTheReloadSceneAndRenumbersPlayersFirst()
    {
        OnlineRoom(new[] { "Slalom" }, "B", "C");
        Player("A").SetToSpectator();
        GameManager manager = RaceScene("Slalom", _maps);

        manager.ReloadLevel();
        Host.Step(90);

        Assert.Equal("Reload scene", ActiveScene);
        // Players are numbered first and spectators after them, so B gets 0, C gets 1 and the
        // spectator A gets 2, each stored as a byte.
        Assert.Equal(new object[] { (byte)0, (byte)1, (byte)2 },
            new[] { Player("B").CustomProperties["pNr"], Player("C").CustomProperties["pNr"], Player("A").CustomProperties["pNr"] });
    }

    [Fact]
    public void ClientShowsTheLoadingMessageTheMasterSends()
    {
        // The remote "Host" owns the room, so this client joins through the launcher and the
        // master loads the race.
        Player master = Host.RemoteCreateRoom("Host", "Room", new RoomOptions { MaxPlayers = 4 });
        Launcher launcher = NewLauncher();
        Host.Step(1);
        launcher.SetRoomCode("Room");
        launcher.Connect();
        Host.Step(2);
        NewObject<PlayerUtility>("Player utility");
        RaceScene("Slalom", _maps, master: master);

        // The master's event carries the message text, which the client shows on its loading
        // screen.
        Host.RemoteRaiseEvent(master, EventHelper.SHOW_LOADING_SCREEN_CODE, new object[] { "Next race" });
        Host.Step(2);

        Assert.StartsWith("Next race", MessageShown);
    }

    [Fact]
    public void LeavingTheGameHidesTheHudAndReturnsToTheMainMenu()
    {
        OnlineRoom(new[] { "Slalom" });
        GameManager manager = RaceScene("Slalom", _maps, () => NewHud(new GameObject("Board").AddComponent<Board>()));
        Host.Step(1);

        manager.LeaveRoom();
        Host.Step(2);
        // The HUD is hidden two steps after leaving, before the main menu loads.
        Assert.False(HUD.Instance.gameObject.activeSelf);
        Host.Step(60);

        Assert.Equal("Main Menu scene", ActiveScene);
    }

    [Fact]
    public void LeavingACampaignGameReturnsToAFreshCampaignRoom()
    {
        Scenes["Campaign reset scene"] = () => { NewObject<SaveManager>("Save"); NewObject<CampaignManager>("Campaign"); NewLauncher(); };
        Scenes["Campaign scene"] = () => NewObject<CampaignManager>("Campaign", ("_maps", new MapData[0]));
        PhotonNetwork.OfflineMode = true;
        // An offline campaign room; leaving it must not return to the main menu.
        PhotonNetwork.CreateRoom("Campaign", new RoomOptions { CustomRoomProperties = new Hashtable { { "Courses", new[] { "Slalom" } }, { "CourseNr", 0 }, { "Game mode", "Campaign" } } });
        Host.Step(1);
        NewObject<PlayerUtility>("Player utility");
        GameManager manager = RaceScene("Slalom", _maps, () => NewHud(new GameObject("Board").AddComponent<Board>()));
        Host.Step(1);

        manager.LeaveRoom();
        Host.Step(62);
        Assert.Equal("Campaign reset scene", ActiveScene);
        // The reset scene creates a fresh campaign room, and the campaign scene then opens with an
        // empty course list.
        Host.Step(90);

        Assert.Equal("Campaign scene", ActiveScene);
        Assert.True(RoomPropertiesUtility.IsCampaignMode());
        Assert.Empty(RoomPropertiesUtility.GetCourses());
    }

    [Fact]
    public void PlayerLeavingBeforeFinishingIsDisqualified()
    {
        OnlineRoom(new[] { "Slalom" }, "B", "C");
        PointTable table = ScriptableObject.CreateInstance<PointTable>();
        NewObject<ResultTracker>("Results", ("_multiplayerPointTable", table));
        Board board = new GameObject("Board").AddComponent<Board>();
        RaceScene("Slalom", _maps, () => NewHud(board));
        // C has already finished, so its leaving must not produce another result.
        ResultTracker.Instance.RegisterResult("Slalom", new PlayerResult(Player("C"), 30, 0, 0));
        Player[] remote = System.Array.FindAll(PhotonNetwork.PlayerList, p => !p.IsLocal);

        Host.RemotePlayerLeaves(remote[0]);
        Host.RemotePlayerLeaves(remote[1]);
        Host.Step(2);

        // Only B, who left without a result, reaches the scoreboard, and B is disqualified; A is
        // the only player left.
        PlayerResult result = Assert.Single(board.Results);
        Assert.Equal("B", result.PlayerName);
        Assert.True(result.Disqualified);
        Assert.Single(PlayerUtility.GetPlayers());
    }
}
