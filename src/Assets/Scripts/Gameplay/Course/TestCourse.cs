/*
 * Builds a test course whose start grid is a row of spawn points behind the first checkpoint. At
 * start it creates those points as children of the player spawner, then refreshes the spawner and
 * spawns the players. The same position math draws a green sphere gizmo per point in the editor,
 * using a fixed preview count instead of the real number of players. The course reports time
 * results and the circuit type, uses the start offset, and disqualifies any bots left over.
 */
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

public class TestCourse : Course
{
    [SerializeField] private int _previewPlayerCount = 10;
    [SerializeField] private float _spawnOffsetSide = 5f;
    [SerializeField] private float _spawnOffsetFront = -8f;

    protected override void AfterStart()
    {
        // The points are created as children of the spawner first, then the spawner is refreshed,
        // then players are spawned, so the new children already exist when the spawner is
        // refreshed.
        GenerateSpawnPoints();
        _playerSpawner.RefreshPoints();
        _playerSpawner.SpawnPlayers();
    }

    private void OnDrawGizmos() {
        // Uses _previewPlayerCount, not the connected player count, so the gizmos can be checked
        // without a network session.
        Vector3[] spawnPoints = GetSpawnPoints(_previewPlayerCount);

        Gizmos.color = Color.green;
        foreach (Vector3 point in spawnPoints) {
            Gizmos.DrawSphere(point, 1);
        }
    }

    private void GenerateSpawnPoints()
    {
        // Offline play always gets a single spawn point.
        int playerCount = 1;
        if (PhotonNetwork.IsConnected) { 
            playerCount = GameManager.GetPlayerCount();
        }

        foreach (Vector3 spawnPoint in GetSpawnPoints(playerCount))
        {
            GameObject point = new GameObject("Spawn point");
            point.transform.position = spawnPoint;
            
            // Set rotation to the course start
            point.transform.rotation = _checkpoints[0].transform.rotation;
            
            point.transform.SetParent(_playerSpawner.transform);
        }
    }

    /// <summary>
    /// Centres the players on the first checkpoint along its right axis. With 4 players and a side
    /// offset of 5, the factor (i + 0.5 - 2) gives -1.5, -0.5, 0.5 and 1.5, so the offsets are
    /// -7.5, -2.5, 2.5 and 7.5. The default front offset of -8 puts the row 8 units behind the
    /// checkpoint. A count of 0 returns an empty array, and _checkpoints must have at least one
    /// entry.
    /// </summary>
    private Vector3[] GetSpawnPoints(int numberOfPlayers) {
        Vector3[] points = new Vector3[numberOfPlayers];
        for (int i = 0; i < points.Length; i++) {
            points[i] = _checkpoints[0].transform.position
                + _checkpoints[0].transform.right * _spawnOffsetSide * (i + 0.5f - numberOfPlayers / 2f)
                + _checkpoints[0].transform.forward * _spawnOffsetFront;
        }
        return points;
    }

    public override ResultType GetResultType()
    {
        return ResultType.TIME;
    }

    public override CourseType GetCourseType()
    {
        return CourseType.Circuit;
    }

    protected override void AfterCheckpointReached(Checkpoint checkpoint, BoatOwnerProperties networkedProperties)
    {
        Debug.Log("TestCourse/OnCheckpointReached: Next checkpoint reached");
    }

    public override void OnAllPlayersReady(List<string> playerOrder)
    {
    }

    public override bool IsUsingStartOffset()
    {
        return true;
    }

    public override void HandleRemainingBots()
    {
        PlayerUtility.DisqualifyRemainingBots();
    }

    /// <summary>
    /// Copies the base course data, then the three grid settings of this class.
    /// </summary>
    public void SetAllData(TestCourse other, Checkpoint[] checkpoints)
    {
        base.SetAllData(other, checkpoints);
        _previewPlayerCount = other._previewPlayerCount;
        _spawnOffsetSide = other._spawnOffsetSide;
        _spawnOffsetFront = other._spawnOffsetFront;
    }
}
