/*
 * Provides the race harness shared by the partial CourseRaceTests class. Race makes an offline
 * room with its courses and bot count and builds a BotManager with four identical "Bot" templates.
 * It can turn bot 1 into a spectator, sets the initial places, then calls RaceScene and steps 60
 * frames. RaceScene builds the objects of a race scene in order: results, synchronizer,
 * scoreboard, HUD, the spawner with player and bot boat prefabs, three gates, a course of the
 * requested type and finally the GameManager. The tests here cover an empty battery and a two-lap
 * manoeuvrability race.
 */
using System.Collections.Generic;
using Dreamteck.Splines;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>An offline race of the local "A" and two bots on a course whose first gate stands at (100,0,0) facing +x.</summary>
public partial class CourseRaceTests : RaceTest
{
    private readonly Checkpoint[] _gates = new Checkpoint[3];
    private PlayerSpawner _spawner;

    /// <summary>
    /// Each prefab gets a child BoxCollider, which the tests use as the hull, and an inactive
    /// camera child held by PlayerManager. BoatInputHandler starts disabled, PlayerManager is
    /// enabled only for the player boat, and bots also get a BotController with its
    /// SplineProjector.
    /// </summary>
    private static GameObject BoatPrefab(string name, bool bot)
    {
        GameObject boat = Host.CreatePrefab(name);
        foreach (System.Type t in new[] { typeof(PhotonView), typeof(Rigidbody), typeof(BoatConfiguration), typeof(Battery), typeof(BoatOwnerProperties), typeof(BoatInputHandler), typeof(Boat), typeof(PlayerManager) })
        {
            boat.AddComponent(t);
        }
        boat.GetComponent<BoatInputHandler>().enabled = false;
        boat.GetComponent<PlayerManager>().enabled = !bot;
        Go(boat.transform).AddComponent<BoxCollider>();
        GameObject camera = Go(boat.transform);
        camera.SetActive(false);
        Set(boat.GetComponent<PlayerManager>(), "_virtualCamera", camera);
        if (bot)
        {
            boat.AddComponent<BotController>()._splineProjector = boat.AddComponent<SplineProjector>();
        }
        Host.AddPhotonPrefab(boat);
        return boat;
    }

    private void Race<T>(bool spectatingBot, params object[] courseFields) where T : Course
    {
        PhotonNetwork.OfflineMode = true;
        PhotonNetwork.NickName = "A";
        // The room's "BotCount" comes from _bots, so partial tests change the bot count by setting
        // that field before calling Race.
        PhotonNetwork.CreateRoom("Room", new RoomOptions { CustomRoomProperties = new Hashtable { { "Courses", new[] { "Championship" } }, { "BotCount", _bots } } });
        Host.Step(1);
        PhotonNetwork.LocalPlayer.SetCustomProperties(new Hashtable { { "mode", "Player" }, { "flag", 0 } });
        GameObject players = Go();
        // The object stays inactive until BotManager has its templates, so it starts with four of
        // them available.
        players.SetActive(false);
        BotTemplate template = ScriptableObject.CreateInstance<BotTemplate>();
        template.Name = "Bot";
        Set(players.AddComponent<BotManager>(), "_botTemplates", new List<BotTemplate> { template, template, template, template });
        players.AddComponent<PlayerUtility>();
        players.SetActive(true);
        if (spectatingBot)
        {
            // Bot 1 becomes a spectator before SetInitialPlaces runs.
            PlayerUtility.GetBots()[1].SetToSpectator();
        }
        GameManager.SetInitialPlaces();
        RaceScene<T>(courseFields);
        // Sixty steps let the spawner place the boats before any test reads their positions.
        Host.Step(60);
    }

    // The race scene's objects: point table, scoreboard, HUD, spawner with the boats, the course with three gates, game manager.
    private void RaceScene<T>(params object[] courseFields) where T : Course
    {
        PointTable table = ScriptableObject.CreateInstance<PointTable>();
        table.points = new[] { 10 };
        // One table serves both modes, and only first place scores: {10} yields points 10 and 0 in
        // the manoeuvrability test.
        Build<ResultTracker>("_multiplayerPointTable", table, "_campaignPointTable", table);
        Build<PlayerSynchronizer>();

        ScoreboardItem item = Row("Row");
        // A factory set by a partial test replaces this default scoreboard.
        MonoBehaviour board = _board?.Invoke() ?? Build<Scoreboard>("_layout", Go().transform, "_itemPrefab", item, "_canvas", Go().AddComponent<Canvas>(),
            "_canvasGroup", Go().AddComponent<CanvasGroup>(), "_skipCountdownButton", Go(), "_countdownText", Text(),
            "_countdownImage", Go().AddComponent<Image>(), "_countdownPanel", Go(), "_timeHeader", Go(), "_pointHeader", Go(),
            "_timeText", Text(), "_speedText", Text());
        Build<HUD>("_stopWatch", Build<Stopwatch>("_penaltyDisplay", Text()), "_scoreboard", board, "_opponentsPanel", Go(), "_localPlayerText", Text(), "_opponentText", Text());

        SpawnData spawn = ScriptableObject.CreateInstance<SpawnData>();
        // The legacy prefab is the same player boat.
        spawn.playerPrefab = spawn.legacyPlayerPrefab = BoatPrefab("Boat", false);
        spawn.botPrefab = BoatPrefab("Bot", true);
        _spawner = Build<PlayerSpawner>("_spawnData", spawn);
        for (int i = 0; i < _gates.Length; i++)
        {
            _gates[i] = Build<Checkpoint>();
        }
        // Only the first gate is placed, at (100,0,0) and turned 90° about y. The tests expect the
        // boats to spawn at x = 92 relative to it: (92,0,5) and (92,0,-5) with two bots, and
        // (92,0,-2.5) for the local boat when one bot spectates.
        _gates[0].transform.position = new Vector3(100, 0, 0);
        _gates[0].transform.rotation = Quaternion.Euler(0, 90, 0);
        // The fixed course fields come first and the caller's fields are appended after them.
        object[] fields = { "_checkpoints", new List<Checkpoint>(_gates), "_playerSpawner", _spawner };
        Build<T>(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(fields, courseFields)));
        // The GameManager is built last, after every object listed above it exists.
        Build<GameManager>();
    }

    // A scoreboard row prefab with its texts and flag.
    private static ScoreboardItem Row(string name)
    {
        GameObject row = Host.CreatePrefab(name);
        ScoreboardItem item = row.AddComponent<ScoreboardItem>();
        foreach (string field in new[] { "_positionText", "_nameText", "_timeText", "_pointText" })
        {
            Set(item, field, Text(row.transform));
        }
        return Set(item, "_flagImage", Go(row.transform).AddComponent<Image>());
    }

    private static Boat Mine => PlayerManager.LocalPlayerInstance.GetComponent<Boat>();

    /// <summary>
    /// Vectors count as equal within 0.001, and on failure the message shows the actual vector.
    /// </summary>
    private static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.001f, actual.ToString());

    [Fact]
    public void EmptyBatteryDisqualifiesTheLocalBoatThenTheBotsAreFinishedWithCumulativePenalties()
    {
        Race<TestCourse>(false, "_timeLimit", 19.5f);
        Near(new Vector3(92, 0, 5), Mine.transform.position);
        Near(new Vector3(92, 0, -5), _spawner.transform.GetChild(2).position);
        Assert.Equal(90, Mine.transform.eulerAngles.y, 3);
        Assert.True(Get<GameObject>(PlayerManager.LocalPlayerInstance, "_virtualCamera").activeSelf);
        // Every bot's start time is set to now, so the penalties checked later come from the same
        // start.
        foreach (Bot bot in PlayerUtility.GetBots())
        {
            bot.SetStartTime(PhotonNetwork.Time);
        }
        // Both flags are set true so the test can see the empty battery clear them.
        Mine.InputHandler.IsLocked = Mine.InputHandler.IsInputEnabled = true;

        // What the motor does when it draws more than the battery holds.
        Mine.Battery.Initialize();
        Mine.Battery.Discharge(1, 1);
        Host.Step(3);

        // Draining the battery clears both the lock and the input flag, and records A as
        // disqualified among three results.
        Assert.False(Mine.InputHandler.IsLocked || Mine.InputHandler.IsInputEnabled);
        List<PlayerResult> results = ResultTracker.Instance.GetResults(GameManager.CourseName);
        Assert.Equal(3, results.Count);
        Assert.True(results.Find(r => r.PlayerName == "A").Disqualified);
        List<PlayerResult> bots = results.FindAll(r => r.PlayerName == "Bot");
        // Sorted by penalty, the bot with the lower penalty (10 to 19) is not disqualified and the
        // one with the higher penalty (20 to 38) is.
        bots.Sort((a, b) => a.Penalty.CompareTo(b.Penalty));
        Assert.Equal((false, true), (bots[0].Disqualified, bots[1].Disqualified));
        Assert.InRange(bots[0].Penalty, 10, 19);
        Assert.InRange(bots[1].Penalty, 20, 38);
        Assert.DoesNotContain(Host.LogLines, l => l.StartsWith("[Exception]"));
    }

    [Fact]
    public void TwoLapsFinishTheManoeuvrabilityRaceThenPlayersAreRankedAndTheSpectatorLosesRankAndPlace()
    {
        // Bot 1 spectates, which leaves one racing bot; the course needs two rounds.
        Race<ManeuverabilityCourse>(true, "_numberOfRounds", 2);
        Bot watcher = PlayerUtility.GetBots()[1];
        // The spectator is given place 2 so the test can see it reset to -1 at the finish.
        watcher.SetPlace(2);
        Near(new Vector3(92, 0, -2.5f), Mine.transform.position);
        IPlayer me = PlayerUtility.GetLocalPlayer();
        Collider hull = Mine.GetComponentInChildren<Collider>();

        // Five gate entries (0, 1, 2 and then 0, 1) must leave round 1, checkpoint 1 and the
        // checkpoint string shown.
        foreach (int gate in new[] { 0, 1, 2, 0, 1 })
        {
            Host.SendTriggerEnter(_gates[gate].gameObject, hull);
        }
        Assert.Equal((1, 1, "01-02-00000000"), (me.GetRound(), me.GetCurrentCheckpoint(), me.GetCheckpointString()));
        // Gate 2 alone does not finish the race; entering gate 0 again completes the second lap.
        Host.SendTriggerEnter(_gates[2].gameObject, hull);
        Assert.False(me.GetFinished());
        Host.SendTriggerEnter(_gates[0].gameObject, hull);
        Host.Step(2);

        Assert.True(me.GetFinished());
        // The local boat is ranked 0 and placed 0, and the racing bot is ranked 1.
        Assert.Equal((0, 0, 1), (me.GetRank(), me.GetPlace(), PlayerUtility.GetBots().Find(b => b != watcher).GetRank()));
        Assert.Equal(new[] { 10, 0 }, ResultTracker.Instance.GetResults(GameManager.CourseName).ConvertAll(r => r.Points));
        Assert.Equal((-1, -1), (watcher.GetRank(), watcher.GetPlace()));
        Assert.DoesNotContain(Host.LogLines, l => l.StartsWith("[Exception]"));
    }
}
