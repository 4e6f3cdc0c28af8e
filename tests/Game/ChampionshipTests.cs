/*
 * Runs a two-player championship final online and checks how it plays out. The constructor fills a
 * room with the local "A" and the remote "B", a point table and a networked boat prefab, then
 * registers what the Championship scene holds: a scoreboard, a HUD, a speed indicator, a spawner
 * and a course of two lanes. The scene is built when RaceScene loads it, and the following 40
 * steps let the local boat spawn. Pass drives a hull through gates, and ResultOfB makes B spawn a
 * boat and report a finish time over RPC. QuarterFinalTests checks how eight players' results are
 * cut to a final pair.
 */
using System.Collections.Generic;
using Photon.Pun;
using Photon.Pun.UtilityScripts;
using Photon.Realtime;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A two-lane championship final between the local "A" (place 0) and "B" (place 1), on the smallest boat Course.Finish takes.</summary>
public class ChampionshipTests : FlowTest
{
    /// <summary>
    /// One list per lane index, each holding that lane's three checkpoints in course order, filled
    /// by Lane so tests can pick a gate by lane and position.
    /// </summary>
    private readonly List<Checkpoint>[] _gates = { new List<Checkpoint>(), new List<Checkpoint>() };
    private ChampionshipScoreboard _board;
    private HUD _hud;
    private GuideArrowDisplayController _minimapArrow;
    /// <summary>
    /// Created at field initialisation, before the constructor body runs, so it already exists when
    /// the scene builder hands it to the SpeedIndicator.
    /// </summary>
    private TMP_Text _speed = NewText();
    private Player _b;

    public ChampionshipTests()
    {
        NewLoadingScreen();
        OnlineRoom(new[] { "Championship" }, "B");
        // After OnlineRoom the player list holds only A and B, so the one non-local entry is B.
        _b = System.Array.Find(PhotonNetwork.PlayerList, p => !p.IsLocal);
        PointTable table = ScriptableObject.CreateInstance<PointTable>();
        table.points = new[] { 100, 50, 25, 10 };
        NewObject<ResultTracker>("Results", ("_multiplayerPointTable", table));
        // The assertions on "2. B" show B ending up with place 1, which makes lane 1 B's and lane
        // 0 the local player's.
        GameManager.SetInitialPlaces();
        GameManager.DesiredPlayerCount = 2;
        GameObject boat = Host.CreatePrefab("Boat");
        foreach (System.Type t in new[] { typeof(Rigidbody), typeof(Battery), typeof(PhotonView), typeof(BoatOwnerProperties), typeof(BoatInputHandler), typeof(PlayerManager) })
        {
            boat.AddComponent(t);
        }
        // Disabled so it does not act on the boat while the test sets its velocity directly.
        boat.GetComponent<BoatInputHandler>().enabled = false;
        // The boat's only collider sits on this child, so GetComponentInChildren<Collider> in the
        // tests returns this hull.
        new GameObject("Hull").AddComponent<BoxCollider>().transform.SetParent(boat.transform);
        // Registered under the name "Boat", which RemoteInstantiate in ResultOfB uses.
        Host.AddPhotonPrefab(boat);
        SpawnData spawn = ScriptableObject.CreateInstance<SpawnData>();
        spawn.legacyPlayerPrefab = boat;
        // RaceScene runs this builder before it adds the game manager, so these objects exist by
        // the time the manager wakes.
        RaceScene("Championship", null, () =>
        {
            new GameObject("Sync").AddComponent<PlayerSynchronizer>();
            _minimapArrow = new GameObject("Minimap arrow").AddComponent<GuideArrowDisplayController>();
            // Two final-round name items: index 1 is the one struck through when B loses.
            _board = NewObject<ChampionshipScoreboard>("Board", ("_canvas", new GameObject().AddComponent<Canvas>()),
                ("_canvasGroup", new GameObject().AddComponent<CanvasGroup>()), ("_skipCountdownButton", new GameObject()),
                ("_countdownText", NewText()), ("_countdownImage", new GameObject().AddComponent<Image>()), ("_countdownPanel", new GameObject()),
                ("_quaterFinalRoundPanel", new GameObject()), ("_semiFinalRoundPanel", new GameObject()), ("_finalRoundPanel", new GameObject()),
                ("_finalRoundNames", new List<ChampionshipScoreboardItem> { Item(), Item() }), ("_winnerName", Item()));
            _hud = NewHud(_board);
            // Set returns the object it was given, so the chain sets three HUD fields on the same
            // HUD.
            Set(Set(Set(_hud, "_opponentsPanel", new GameObject()), "_localPlayerText", NewText()), "_opponentText", NewText());
            NewObject<SpeedIndicator>("Speed", ("_numericalDisplay", _speed)).transform.SetParent(_hud.transform);
            PlayerSpawner spawner = NewObject<PlayerSpawner>("Spawner", ("_spawnData", spawn));
            NewObject<ChampionshipCourse>("Course", ("_playerSpawner", spawner), ("_subcourses", new[] { Lane(0), Lane(1) }));
        });
        Host.Step(40);
    }

    private static ChampionshipScoreboardItem Item() => NewText().gameObject.AddComponent<ChampionshipScoreboardItem>();

    /// <summary>
    /// Lane i gets three gates, a spawn point at x = i × 150 (lane 0 at the origin, lane 1 at 150)
    /// and a guide arrow 20 units ahead with an empty mesh, which the minimap arrow copies.
    /// </summary>
    private ChampionshipSubcourse Lane(int i)
    {
        for (int c = 0; c < 3; c++)
        {
            _gates[i].Add(new GameObject().AddComponent<Checkpoint>());
        }
        Transform start = new GameObject().transform;
        start.position = new Vector3(i * 150, 0, 0);
        GameObject arrow = new GameObject();
        arrow.AddComponent<MeshRenderer>();
        arrow.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        arrow.transform.position = new Vector3(i * 150, 0, 20);
        return NewObject<ChampionshipSubcourse>("Lane", ("_checkpoints", _gates[i]), ("_spawnPoint", start), ("_guideArrow", arrow.AddComponent<GuideArrowSettings>()));
    }

    /// <summary>
    /// Sends only trigger enters, in the given order, and then steps twice so the checkpoint logic
    /// reacts; no exits are sent.
    /// </summary>
    private static void Pass(Collider hull, params Checkpoint[] gates)
    {
        foreach (Checkpoint gate in gates)
        {
            Host.SendTriggerEnter(gate.gameObject, hull);
        }
        Host.Step(2);
    }

    /// <summary>
    /// B spawns its boat, names itself with its user id, which the room publishes, and then reports
    /// its time; the three trailing arguments are passed as zeros and false.
    /// </summary>
    private void ResultOfB(double time)
    {
        GameObject boat = Host.RemoteInstantiate(_b, "Boat", Vector3.zero, Quaternion.identity);
        Host.RemoteRpc(_b, boat.GetPhotonView(), "InitializeRPC", _b.UserId);
        Host.RemoteRpc(_b, boat.GetPhotonView(), "ShowTimeResultRPC", time, 0.0, 0f, false);
        Host.Step(2);
    }

    [Fact]
    public void FinalIsRacedOnOwnLaneAndTheFasterWinsThenThePodium()
    {
        BoatOwnerProperties mine = PlayerManager.LocalPlayerInstance.GetComponent<BoatOwnerProperties>();
        Assert.Equal(Player("A"), mine.Owner);
        // The origin is lane 0's spawn point, so the local boat starts on its own lane.
        Assert.Equal(Vector3.zero, mine.transform.position);
        Assert.Equal("2. B", Get<TMP_Text>(_hud, "_opponentText").text);
        ChampionshipSubcourse[] lanes = Get<ChampionshipSubcourse[]>(Course.Instance, "_subcourses");
        // Only the local player's lane keeps its guide arrow visible.
        Assert.False(Get<GuideArrowSettings>(lanes[1], "_guideArrow").gameObject.activeSelf);
        MeshFilter ownArrow = Get<GuideArrowSettings>(lanes[0], "_guideArrow").GetMeshFilter();
        Assert.Same(ownArrow.sharedMesh, _minimapArrow.GetComponent<MeshFilter>().sharedMesh);
        Assert.Equal(ownArrow.transform.position, _minimapArrow.transform.position);
        // A speed of 10 units per second along z is displayed as 36.00, which is 10 × 3.6.
        mine.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        Host.Step(60);
        Assert.Equal("36.00", _speed.text);
        Collider hull = mine.GetComponentInChildren<Collider>();

        // A gate on the other lane does not count, so the current checkpoint stays at -1.
        Pass(hull, _gates[1][0]);
        Assert.Equal(-1, Player("A").GetCurrentCheckpoint());
        // Gates 0 and 1 of its own lane, passed in order, bring the checkpoint to 1.
        Pass(hull, _gates[0][0], _gates[0][1]);
        Assert.Equal(1, Player("A").GetCurrentCheckpoint());
        Assert.False(Player("A").GetFinished());
        Pass(hull, _gates[0][2]);
        Assert.True(Player("A").GetFinished());
        Assert.Equal("A", Get<ChampionshipScoreboardItem>(_board, "_winnerName").GetComponent<TMP_Text>().text);

        // B's slower time, reported after A's finish, strikes B's name through and turns B into a
        // spectator.
        ResultOfB(500);
        Assert.Equal(FontStyles.Strikethrough, Get<List<ChampionshipScoreboardItem>>(_board, "_finalRoundNames")[1].GetComponent<TMP_Text>().fontStyle);
        Assert.True(Player("B").IsSpectator());
        // After 60 × 18 steps the round is over and the podium scene is loaded.
        Host.Step(60 * 18);
        Assert.Equal("Podium", ActiveScene);
    }

    [Fact]
    public void WithoutAPlaceTheLocalPlayerRacesByItsPlayerNumber()
    {
        new GameObject("Numbering").AddComponent<PlayerNumbering>();
        // With A's place removed and a PlayerNumbering present, reloading the scene must still put
        // B as second through player numbers.
        Player("A").DeleteRankAndPlace();
        Host.LoadScene("Championship");
        Host.Step(40);

        Assert.Equal("2. B", Get<TMP_Text>(_hud, "_opponentText").text);
    }

    [Fact]
    public void SkippingALaneGateDisqualifies()
    {
        // Entering gate 1 without gate 0 first is a skipped gate.
        Pass(PlayerManager.LocalPlayerInstance.GetComponentInChildren<Collider>(), _gates[0][1]);

        Assert.True(Player("A").GetDisqualified() && Player("A").GetFinished());
    }

    [Fact]
    public void OpponentLeavingAfterFinishingDoesNotEndTheRoundEarly()
    {
        // B finishes at 30 and then leaves, and the round's results must still hold only B's entry
        // rather than closing the round.
        ResultOfB(30);
        Host.RemotePlayerLeaves(_b);
        Host.Step(2);

        Assert.Single(ResultTracker.Instance.GetResults("Championship2"));
    }
}

public class QuarterFinalTests : FlowTest
{
    [Fact]
    public void TwoWinnersFromDifferentSemiFinalPairsGoStraightToTheFinal()
    {
        // Names in place order: A gets place 0 and H place 7; A is local and the other seven join
        // as remote players.
        string[] n = { "A", "B", "C", "D", "E", "F", "G", "H" };
        OnlineRoom(new[] { "Championship" }, n[1..]);
        PointTable table = ScriptableObject.CreateInstance<PointTable>();
        table.points = new[] { 100, 50, 25, 10 };
        ResultTracker tracker = NewObject<ResultTracker>("Results", ("_multiplayerPointTable", table));
        GameManager.DesiredPlayerCount = 8;
        RaceScene("Championship");
        for (int i = 0; i < 8; i++)
        {
            Player(n[i]).SetPlace(i);
            // Each result is registered under "Championship8" with a place equal to the index, and
            // the fifth argument is true for A to F and false for G and H.
            tracker.RegisterResult("Championship8", new PlayerResult(Player(n[i]), 10, 0, 0, i < 6) { Place = i });
        }

        tracker.SetChampionshipResults();

        Assert.Equal(2, GameManager.DesiredPlayerCount);
        // The two players whose results were registered with false, H and G, take places 0 and 1
        // of the final.
        Assert.Equal(new[] { 0, 1 }, new[] { Player("H").GetPlace(), Player("G").GetPlace() });
        Assert.Equal(4, tracker.GetResults("Championship4").Count);
    }
}
