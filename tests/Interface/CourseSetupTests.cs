/*
 * Tests for how slalom and speed-record courses set up checkpoints, spawn points, scenery and
 * lanes, and how they record progress. A helper builds a race with a HUD stopwatch and scoreboard,
 * a boat prefab with a hull collider, a spawner and four checkpoints 50 units apart. It returns an
 * inactive course object. Each test adds a course component, sets its fields, and then calls
 * Start, which wires in the checkpoints and spawner before activation. Tests fire trigger entries
 * at checkpoints with the spawned boat's hull and check the recorded checkpoint strings.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;
using StandIn;
using UnityEngine;
using Xunit;

public class CourseSetupTests : InterfaceTest
{
    private readonly List<Checkpoint> _checkpoints = new List<Checkpoint>();
    private PlayerSpawner _spawner;
    private Stopwatch _stopwatch;

    private GameObject RaceScene(string[] courses, params string[] bots)
    {
        Race(new Hashtable { { "Courses", courses } }, bots);
        HUD hud = Wired<HUD>("HUD");
        // The stopwatch is kept so that tests can set its private counter directly before a
        // checkpoint is passed.
        Set(hud, "_stopWatch", _stopwatch = On(Wired<Stopwatch>("Stopwatch", hud.gameObject)));
        On(Set(hud, "_scoreboard", NewScoreboard()));

        GameObject boat = Host.CreatePrefab("Boat");
        boat.AddComponent<PhotonView>();
        boat.AddComponent<BoatOwnerProperties>();
        Ui<BoxCollider>("Hull", boat);
        Host.AddPhotonPrefab(boat);
        SpawnData spawnData = ScriptableObject.CreateInstance<SpawnData>();
        // The same boat prefab is used for the player and for bots, so every spawned racer has the
        // Hull collider.
        spawnData.legacyPlayerPrefab = spawnData.botPrefab = boat;
        _spawner = new GameObject("Player Spawn points").AddComponent<PlayerSpawner>();
        // The spawner starts with an empty point list, so every spawn point is one the course
        // creates itself.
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
        // The object is returned inactive so that the course's fields can be set before it wakes.
        course.SetActive(false);
        return course;
    }

    private T Start<T>(T course) where T : Course
    {
        Set(course, "_checkpoints", _checkpoints);
        Set(course, "_playerSpawner", _spawner);
        course.gameObject.SetActive(true);
        // Two steps let the course and spawner finish setting up and spawning.
        Host.Step(2);
        return course;
    }

    private Collider Hull() => Object.FindObjectOfType<BoatOwnerProperties>().GetComponentInChildren<Collider>();

    private static IPlayer Local => PlayerUtility.GetLocalPlayer();

    [Fact]
    public void SlalomStartsOnPrimaryAndTurnsAround()
    {
        GameObject go = RaceScene(new[] { "Slalom" });
        SecondaryCourseHelper scenery = go.AddComponent<SecondaryCourseHelper>();
        GameObject primary = new GameObject("Primary"), secondary = new GameObject("Secondary");
        Set(scenery, "_primaryObjects", new List<GameObject> { primary });
        Set(scenery, "_secondaryObjects", new List<GameObject> { secondary });
        SlalomCourse course = go.AddComponent<SlalomCourse>();
        Set(course, "_secondaryCheckpointsUsed", true);
        Set(course, "_lastPrimaryCheckpoint", _checkpoints[2]);
        Start(course);

        Transform spawn = _spawner.transform.GetChild(0);
        // The course creates one spawn point at (0, 0, -8), 8 units before checkpoint 0 at the
        // origin.
        Assert.Equal(1, _spawner.transform.childCount);
        Assert.Equal(new Vector3(0, 0, -8), spawn.position);
        Assert.Equal(spawn.position, Hull().transform.parent.position);
        // Only checkpoints up to the last primary one (index 2) are active. Checkpoint 3 is kept
        // off until the turnaround.
        Assert.True(_checkpoints[1].GetComponent<Collider>().enabled && _checkpoints[2].GetComponent<Collider>().enabled);
        Assert.False(_checkpoints[3].GetComponent<Collider>().enabled);
        Assert.True(primary.activeSelf);
        Assert.False(secondary.activeSelf);

        Set(_stopwatch, "_counter", 12.3456);
        Host.SendTriggerEnter(_checkpoints[2].gameObject, Hull());
        Host.Step(1);

        Assert.Equal(2, Local.GetCurrentCheckpoint());
        // The string joins the checkpoint index and the time in thousandths padded to eight
        // digits. Here 12.3456 s becomes 00012345, truncated.
        Assert.Equal("02-00012345", Local.GetCheckpointString());
        Assert.Contains(Host.LogLines, l => l.Contains("Skipped 2 checkpoints"));
        // Passing the last primary checkpoint turns the course around: checkpoint 1 is switched
        // off, checkpoint 3 is switched on, and the scenery flips to the secondary set.
        Assert.False(_checkpoints[1].GetComponent<Collider>().enabled);
        Assert.True(_checkpoints[3].GetComponent<Collider>().enabled);
        Assert.False(primary.activeSelf);
        Assert.True(secondary.activeSelf);
    }

    [Fact]
    public void SlalomTurnsAroundForTheLocalBoatNotABotAndCopiesWithoutTurnaround()
    {
        GameObject go = RaceScene(new[] { "Slalom" }, "Bot");
        SlalomCourse course = go.AddComponent<SlalomCourse>();
        Set(course, "_secondaryCheckpointsUsed", true);
        Set(course, "_lastPrimaryCheckpoint", _checkpoints[2]);
        PlayerUtility.GetBots()[0].SetPlace(1);
        Start(course);
        // A bot's hull passing the last primary checkpoint must not trigger the turnaround, so
        // checkpoint 1 stays enabled.
        Host.SendTriggerEnter(_checkpoints[2].gameObject, Get<List<GameObject>>(_spawner, "_botInstances")[0].GetComponentInChildren<Collider>());
        Assert.True(_checkpoints[1].GetComponent<Collider>().enabled);

        // Copying the course's data into a new course must also succeed when no turnaround
        // checkpoint is set.
        Set(course, "_lastPrimaryCheckpoint", null);
        new GameObject().AddComponent<SlalomCourse>().SetAllData(course, _checkpoints.ToArray());
    }

    [Fact]
    public void SpeedRecordLanesAndProgress()
    {
        GameObject go = RaceScene(new[] { "Speed record", "Slalom" }, "Bot");
        GameObject[] lanes = { new GameObject("Lane 2"), new GameObject("Lane 3") };
        foreach (GameObject lane in lanes)
        {
            lane.SetActive(false);
            lane.transform.SetParent(_spawner.transform);
        }
        SpeedRecordCourse course = go.AddComponent<SpeedRecordCourse>();
        Set(course, "_spawnSeparteLanes", true);
        Set(course, "_isClosedLoop", true);
        // The lanes are children of the spawner and start inactive.
        Set(course, "_lanes", lanes);
        PlayerUtility.GetBots()[0].SetPlace(1);
        Start(course);

        // With two racers, only the first extra lane is switched on.
        Assert.True(lanes[0].activeSelf);
        Assert.False(lanes[1].activeSelf);
        Set(_stopwatch, "_counter", 3.5);
        Host.SendTriggerEnter(_checkpoints[1].gameObject, Hull());
        Host.Step(1);
        // A time of 3.5 s is written as 00003500. On a closed loop this crossing does not finish
        // the race.
        Assert.Equal("03-00003500", Local.GetCheckpointString());
        Assert.False(Local.GetFinished());
    }
}
