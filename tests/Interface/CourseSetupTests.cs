using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

public class CourseSetupTests : GameTest
{
    private readonly List<Checkpoint> _checkpoints = new List<Checkpoint>();
    private PlayerSpawner _spawner;
    private Scoreboard _board;
    private Stopwatch _stopwatch;

    /// <summary>An offline race scene: the local player, a HUD, a spawner with the boat prefab and four checkpoints along z.</summary>
    private GameObject RaceScene(params string[] courses)
    {
        PhotonNetwork.OfflineMode = true;
        PhotonNetwork.CreateRoom("race", new RoomOptions { CustomRoomProperties = new Hashtable { { "Courses", courses } } });
        PhotonNetwork.LocalPlayer.SetToPlayer();
        Host.Step(1);
        new GameObject("Player utility").AddComponent<PlayerUtility>();
        GameObject hud = new GameObject("HUD");
        hud.SetActive(false);
        _stopwatch = Make.Ui<Stopwatch>("Stopwatch", hud);
        Set(_stopwatch, "_penaltyDisplay", Make.Ui<TextMeshProUGUI>("Penalty", hud));
        Set(hud.AddComponent<HUD>(), "_stopWatch", _stopwatch);
        Set(hud.GetComponent<HUD>(), "_scoreboard", _board = Make.Scoreboard());
        hud.SetActive(true);

        GameObject boat = Host.CreatePrefab("Boat");
        boat.AddComponent<PhotonView>();
        boat.AddComponent<BoatOwnerProperties>();
        Make.Ui<BoxCollider>("Hull", boat);
        Host.AddPhotonPrefab(boat);
        SpawnData spawnData = ScriptableObject.CreateInstance<SpawnData>();
        spawnData.legacyPlayerPrefab = boat;
        _spawner = new GameObject("Player Spawn points").AddComponent<PlayerSpawner>();
        Set(_spawner, "_playerPoints", new List<Transform>());
        Set(_spawner, "_spawnData", spawnData);
        for (int i = 0; i < 4; i++)
        {
            Checkpoint checkpoint = new GameObject("Checkpoint " + i).AddComponent<Checkpoint>();
            checkpoint.gameObject.AddComponent<BoxCollider>();
            checkpoint.transform.position = new Vector3(0, 0, 50 * i);
            _checkpoints.Add(checkpoint);
        }
        GameObject course = new GameObject("Course");
        course.SetActive(false);
        return course;
    }

    private T Start<T>(T course) where T : Course
    {
        Set(course, "_checkpoints", _checkpoints);
        Set(course, "_playerSpawner", _spawner);
        course.gameObject.SetActive(true);
        Host.Step(2);
        return course;
    }

    private Collider Hull() => Object.FindObjectOfType<BoatOwnerProperties>().GetComponentInChildren<Collider>();

    private static IPlayer Local => PlayerUtility.GetLocalPlayer();

    [Fact]
    public void ASlalomStartsBehindTheFirstGateOnThePrimaryCheckpointsAndTurnsAround()
    {
        GameObject go = RaceScene("Slalom");
        SecondaryCourseHelper scenery = go.AddComponent<SecondaryCourseHelper>();
        GameObject primary = new GameObject("Primary"), secondary = new GameObject("Secondary");
        Set(scenery, "_primaryObjects", new List<GameObject> { primary });
        Set(scenery, "_secondaryObjects", new List<GameObject> { secondary });
        SlalomCourse course = go.AddComponent<SlalomCourse>();
        Set(course, "_secondaryCheckpointsUsed", true);
        Set(course, "_lastPrimaryCheckpoint", _checkpoints[2]);
        Start(course);

        Transform spawn = _spawner.transform.GetChild(0);
        Assert.Equal(1, _spawner.transform.childCount);
        Assert.Equal(new Vector3(0, 0, -8), spawn.position);
        Assert.Equal(spawn.position, Hull().transform.parent.position);
        Assert.True(_checkpoints[1].GetComponent<Collider>().enabled && _checkpoints[2].GetComponent<Collider>().enabled);
        Assert.False(_checkpoints[3].GetComponent<Collider>().enabled);
        Assert.True(primary.activeSelf);
        Assert.False(secondary.activeSelf);

        Set(_stopwatch, "_counter", 12.3456);
        Host.SendTriggerEnter(_checkpoints[2].gameObject, Hull());
        Host.Step(1);

        Assert.Equal(2, Local.GetCurrentCheckpoint());
        Assert.Equal("02-00012345", Local.GetCheckpointString());
        Assert.Contains(Host.LogLines, l => l.Contains("Skipped 2 checkpoints"));
        Assert.False(_checkpoints[1].GetComponent<Collider>().enabled);
        Assert.True(_checkpoints[3].GetComponent<Collider>().enabled);
        Assert.False(primary.activeSelf);
        Assert.True(secondary.activeSelf);
    }

    [Fact]
    public void ASpeedRecordOnSeparateLanesOpensOneLanePerExtraPlayer()
    {
        GameObject go = RaceScene("Speed record", "Slalom");
        GameObject[] lanes = { new GameObject("Lane 2"), new GameObject("Lane 3") };
        foreach (GameObject lane in lanes)
        {
            lane.SetActive(false);
            lane.transform.SetParent(_spawner.transform);
        }
        SpeedRecordCourse course = go.AddComponent<SpeedRecordCourse>();
        Set(course, "_spawnSeparteLanes", true);
        Set(course, "_lanes", lanes);
        BotTemplate template = ScriptableObject.CreateInstance<BotTemplate>();
        Bot bot = new Bot(template, 0);
        bot.SetPlace(1);
        PlayerUtility.Instance.SetBots(new List<Bot> { bot });
        Start(course);

        Assert.True(lanes[0].activeSelf);
        Assert.False(lanes[1].activeSelf);
        Assert.Equal(Course.ResultType.MAX_SPEED, course.GetResultType());
    }

    [Fact]
    public void AClosedSpeedRecordLoopRecordsProgressUntilTheFirstGateIsReachedAgain()
    {
        GameObject go = RaceScene("Speed record");
        SpeedRecordCourse course = go.AddComponent<SpeedRecordCourse>();
        Set(course, "_isClosedLoop", true);
        Start(course);
        Assert.Equal(new Vector3(0, 0, -8), _spawner.transform.GetChild(0).position);

        Set(_stopwatch, "_counter", 3.5);
        Host.SendTriggerEnter(_checkpoints[1].gameObject, Hull());
        Host.Step(1);

        Assert.Equal(1, Local.GetCurrentCheckpoint());
        Assert.Equal("03-00003500", Local.GetCheckpointString());
        Assert.False(Local.GetFinished());
    }
}
