/*
 * Runs a timed circuit race. After start it lays out one spawn point per player in a row behind
 * the first checkpoint, has the spawner collect them and spawn everyone, and lets the master
 * client rank players once all are ready. Each checkpoint reached counts laps and finishes a
 * player after the set number of rounds. It also publishes a fixed-width progress string.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;
using UnityEngine.UI;

public class ManeuverabilityCourse : Course
{
    #region Variables
    /// <summary>
    /// Used only by the editor gizmos to preview the spawn row.
    /// </summary>
    [SerializeField] private int _previewPlayerCount = 10;
    [SerializeField] public int _numberOfRounds = 1;
    #endregion Variables

    #region Unity Callbacks
    protected override void AfterStart()
    {
        // Order matters: points must exist as spawner children before RefreshPoints reads them,
        // and SpawnPlayers uses that list.
        GenerateSpawnPoints();
        _playerSpawner.RefreshPoints();
        _playerSpawner.SpawnPlayers();
        HUD.Instance.Scoreboard.AddAllPlayersReadyListener(OnAllPlayersReady);
    }
    #endregion Unity Callbacks

    #region Virtual Methods 
    void OnDrawGizmos()
    {
        foreach (Vector3 vector in GetSpawnPoints(_previewPlayerCount))
        {
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(vector, 1);
        }
    }

    private void GenerateSpawnPoints()
    {
        int numberOfPlayers = 1;

        // Outside a room one point is made. Offline mode counts the players for which IsPlayer
        // holds, while online play reads the room's StartingPlayerCount.
        if (PhotonNetwork.InRoom)
		{
            if (PhotonNetwork.OfflineMode)
			{
                numberOfPlayers = 0;
                foreach(IPlayer player in PlayerUtility.GetPlayers())
				{
                    if (player.IsPlayer())
					{
                        numberOfPlayers++;
					}
				}
			}
			else
			{
                numberOfPlayers = (int)PhotonNetwork.CurrentRoom.CustomProperties["StartingPlayerCount"];
			}
		}

		Debug.Log("ManeuverabilityCourse/GenerateSpawnPoints: Player count: " + numberOfPlayers);
		// Points are created in reverse, so the first new child is the last computed point; with
		// two players it sits 2.5 units to the checkpoint's right.
		foreach (Vector3 vector in GetSpawnPoints(numberOfPlayers).Reverse())
        {
            GameObject point = new GameObject("Spawn point");
            point.transform.position = vector;
            point.transform.rotation = _checkpoints[0].transform.rotation;
            point.transform.SetParent(_playerSpawner.transform);
        }
    }

    private Vector3[] GetSpawnPoints(int numberOfPlayers)
    {
        Vector3[] points = new Vector3[numberOfPlayers];
        float offsetX = 5f;
        float offsetY = -8f;
        for (int i = 0; i < points.Length; i++)
        {
            // The row is centred on the checkpoint, 5 units apart and 8 units behind it. For 4
            // players the sideways offsets are -7.5, -2.5, 2.5 and 7.5.
            points[i] = _checkpoints[0].transform.position + _checkpoints[0].transform.right * offsetX * (i + 0.5f - numberOfPlayers / 2f) + _checkpoints[0].transform.forward * offsetY;
        }
        return points;
    }

    public override ResultType GetResultType()
    {
        return ResultType.TIME;
    }

    public override CourseType GetCourseType() => CourseType.Circuit;

    protected override void AfterCheckpointReached(Checkpoint checkpoint, BoatOwnerProperties networkedProperties)
    {
        int checkpointIndex = _checkpoints.IndexOf(checkpoint);

        int oldCheckpointIndex = networkedProperties.Owner.GetCurrentCheckpoint();

        int round = networkedProperties.Owner.GetRound();


        // A lap counts when checkpoint 0 follows the last checkpoint. On the final round only the
        // owning client calls Finish, and every client returns without updating progress.
        if (checkpointIndex == 0 && oldCheckpointIndex == _checkpoints.Count -1)
        {
            round++;
            networkedProperties.Owner.SetRound(round);

            if(round == _numberOfRounds)
            {
                if (networkedProperties.GetComponent<PhotonView>().IsMine)
                {
                    this.Finish(networkedProperties);
				}
                return;
            }
        }

        int remainingCheckpoints = 0;
        if (!networkedProperties.Owner.GetFinished())
        {
            // For example, 10 checkpoints at index 3 leave 7; finished players report 0.
            remainingCheckpoints = _checkpoints.Count - checkpointIndex;
        }
        double thisCheckpointTime = HUD.Instance.StopWatch.GetTime();

        // Laps left, checkpoints left and milliseconds use fixed widths: 2 laps, 7 checkpoints and
        // 83.456 s give 02-07-00083456.
        string nrLaps = (_numberOfRounds - round).ToString("D2");
        string checkpointsLeft = remainingCheckpoints.ToString("D2");
        string time = ((int)(thisCheckpointTime * 1000)).ToString("D8");

        string checkpointDataString = nrLaps + "-" + checkpointsLeft + "-" + time;
        networkedProperties.Owner.UpdateCheckpoint(checkpointIndex, checkpointDataString);
    }

    public override void OnAllPlayersReady(List<string> playerOrder)
    {
        if (PhotonNetwork.IsMasterClient)
        {
            ResultTracker.Instance.SetRanksAndPlaces();
        }
    }

    public override bool IsUsingStartOffset()
	{
        return true;
    }

    public override void HandleRemainingBots()
    {
        PlayerUtility.DisqualifyRemainingBots();
    }
    #endregion Virtual Methods

    #region InstantiationOverrides
    public void SetAllData(ManeuverabilityCourse other, Checkpoint[] checkpoints)
    {
        base.SetAllData(other, checkpoints);
        _numberOfRounds = other._numberOfRounds;
        _previewPlayerCount = other._previewPlayerCount;
    }
    #endregion InstantiationOverrides
}
