/*
 * Tests the networking helpers around players: the sync barrier, race state cleared on scene load,
 * battery reporting from a boat, a disqualified player in the championship setup, reloading a
 * course, and the player label colour. Remote players and their events are simulated through Host,
 * and each test creates PlayerUtility before reading players from it.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class NetworkTests : MenusTests
{
    [Fact]
    public void TheSyncBarrierOpensOnceEveryPlayerInTheRoomAskedForIt()
    {
        OnlineRoom(new Hashtable());
        Player other = Host.RemotePlayerJoins("Other");
        Host.Step(1);
        NewPlayerUtility();
        PlayerSynchronizer sync = Add<PlayerSynchronizer>();
        int opened = 0;
        sync.SynchronizedEvent = new UnityEngine.Events.UnityEvent<double>();
        sync.SynchronizedEvent.AddListener(_ => opened++);

        // The local request alone does not open the barrier; only after the remote player raises
        // event 3 with its actor number, "sync" and UserId does the listener run, and it runs
        // once.
        sync.SendSyncRequestEvent();
        Host.Step(Seconds(2));
        Assert.Equal(0, opened);
        Host.RemoteRaiseEvent(other, 3, new object[] { other.ActorNumber, "sync", other.UserId });
        Host.Step(Seconds(2));

        Assert.Equal(1, opened);
    }

    [Fact]
    public void ANewSceneClearsTheRaceStateOfEveryPlayerAndRemoteChangesReachTheirWrapper()
    {
        OnlineRoom(new Hashtable());
        Player other = Host.RemotePlayerJoins("Other");
        Host.Step(1);
        NewPlayerUtility();
        IPlayer me = PlayerUtility.GetLocalPlayer();
        // Finished and checkpoint 3 are set before the scene load, so the checks below show that
        // loading clears them.
        me.SetFinished(true);
        me.UpdateCheckpoint(3, "00-01-00001000");

        Host.LoadScene("Slalom");
        // Event 5 carries a UserId and a property table, which end up on that player's wrapper.
        Host.RemoteRaiseEvent(other, 5, new object[] { other.UserId, new Hashtable { { "battery", 42 } } });
        Host.Step(1);

        Assert.False(me.GetFinished());
        // A cleared checkpoint reads -1.
        Assert.Equal(-1, me.GetCurrentCheckpoint());
        Assert.Equal(42, PlayerUtility.GetPlayer(other.UserId).GetBatteryPercentage());
    }

    [Fact]
    public void TheOwnersBoatPublishesItsBatteryLevelWhenItChanges()
    {
        OfflineRoom(new Hashtable());
        NewPlayerUtility();
        GameObject boat = new GameObject("Boat");
        boat.AddComponent<PhotonView>();
        BoatOwnerProperties owner = boat.AddComponent<BoatOwnerProperties>();
        boat.AddComponent<BoatStatisticsBroadcast>();
        // NominalCapacity 200 counts as full: at start the battery reads 100 percent, and a
        // capacity of 114 reads 114 / 200 = 57 percent after one frame.
        boat.AddComponent<BoatConfiguration>().NominalCapacity = 200;
        Battery battery = boat.AddComponent<Battery>();
        battery.Initialize();

        owner.Initialize(PlayerUtility.GetLocalPlayer().UserID);
        Host.Step(2);
        Assert.Same(PlayerUtility.GetLocalPlayer(), owner.Owner);
        Assert.Equal(100, owner.Owner.GetBatteryPercentage());
        Set(battery, "_capacity", 114f);
        Host.Step(1);

        Assert.Equal(57, owner.Owner.GetBatteryPercentage());
    }

    [Fact]
    public void ADisqualifiedPlayerOfflineInTheChampionshipSetupGoesOnlyToThePodium()
    {
        NewLoadingScreen();
        // CourseNr 1 points at "Championship setup scene" in the course list, and the local player
        // is a spectator.
        OfflineRoom(new Hashtable { { "Courses", new[] { "Speed record", "Championship setup scene", "Championship" } }, { "CourseNr", 1 } });
        PhotonNetwork.LocalPlayer.SetToSpectator();
        Host.Step(1);
        NewPlayerUtility();
        PointTable points = ScriptableObject.CreateInstance<PointTable>();
        points.points = new[] { 10, 8, 6, 4, 2 };
        Build<ResultTracker>("_multiplayerPointTable", points);

        Add<ChampionshipSetup>().SetupPlayers();
        Host.Step(Seconds(2));

        // The player goes straight to the podium instead of the championship, and CourseNr is not
        // advanced.
        Assert.Equal("Podium", SceneManager.GetActiveScene().name);
        Assert.Equal(1, PhotonNetwork.CurrentRoom.CustomProperties["CourseNr"]);
    }

    [Fact]
    public void ReloadingAsMasterLoadsTheCurrentCourseAgain()
    {
        // CourseNr 1 indexes the course array, so reloading loads "Slalom", not "Speed record".
        OfflineRoom(new Hashtable { { "Courses", new[] { "Speed record", "Slalom" } }, { "CourseNr", 1 } });
        NewPlayerUtility();

        Add<ReloadHelper>().ReloadLastScene();
        Host.Step(1);

        Assert.Equal("Slalom", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ThePlayerLabelTurnsToTheDisqualifiedColourAndBack()
    {
        OfflineRoom(new Hashtable());
        NewPlayerUtility();
        IPlayer me = PlayerUtility.GetLocalPlayer();
        UnityEngine.UI.Image flag = Add<UnityEngine.UI.Image>();
        PlayerInfoDisplay label = Build<PlayerInfoDisplay>("_battery_text", Text(), "_batteryImage", Add<UnityEngine.UI.Image>(),
            "_batteryGradient", new Gradient(), "_colorChangingElements", new System.Collections.Generic.List<UnityEngine.UI.Image> { flag },
            "_disqualifiedColor", Color.red);
        me.SetDisqualified(true);

        // The player is disqualified before being set, so the flag image takes the disqualified
        // colour; once the flag is cleared, UpdateDataFromPlayer sets it back to white.
        label.SetPlayer(me);
        Assert.Equal(Color.red, flag.color);
        me.SetDisqualified(false);
        label.UpdateDataFromPlayer();

        Assert.Equal(Color.white, flag.color);
    }
}
