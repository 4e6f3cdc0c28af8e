using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;



#region Availability
#if UNITY_EDITOR
using UnityEditor;
#endif
#endregion

public class SpeedRecordCourse : Course
{
    #region Variables
    [SerializeField]
    private bool _isClosedLoop = false;

    [SerializeField]
    private bool _spawnSeparteLanes = false;

    [SerializeField]
    private GameObject[] _lanes= default;

    [SerializeField]
    private int _previewPlayerCount = 10;

    [SerializeField]
    private float _spawnOffsetSide = 5.0f;

    [SerializeField]
    private float _spawnOffsetFront = -8.0f;

    [SerializeField]
    private float _laneOffset = 20.0f;

    #endregion



    protected override void AfterStart()
    {
        if (_spawnSeparteLanes)
        {
            ShowLanes();
        }
        else
        {
            GenerateSpawnPoints();
        }

        _playerSpawner.RefreshPoints();
        _playerSpawner.SpawnPlayers();

        HUD.Instance.Scoreboard.AddAllPlayersReadyListener(OnAllPlayersReady);
    }

    private void OnDrawGizmos()
    {
        Vector3[] spawnPoints = GetSpawnPoints(_previewPlayerCount);

        Gizmos.color = Color.green;

        foreach (Vector3 point in spawnPoints)
        {
            Gizmos.DrawSphere(point, 1f);
        }
    }

    private void ShowLanes()
    {
        int playerCount = 10;

        if (PhotonNetwork.InRoom)
        {
            if (PhotonNetwork.OfflineMode)
            {
                playerCount = 0;
                foreach (IPlayer player in PlayerUtility.GetPlayers())
                {
                    if (player.IsPlayer())
                        playerCount++;
                }
            }
            else
            {
                playerCount = (int)PhotonNetwork.CurrentRoom.CustomProperties["StartingPlayerCount"];
            }
        }

        Debug.Log($"SpeedRecordCourse/ShowLanes: Setting up the course for {playerCount} players");

        

        for (int i = 1; i < playerCount; i++)
        {
            _lanes[i-1].SetActive(true);
        }
    }

    private void GenerateSpawnPoints()
    {
        int playerCount = 1;

        if (PhotonNetwork.InRoom)
        {
            if (PhotonNetwork.OfflineMode)
            {
                playerCount = 0;
                foreach (IPlayer player in PlayerUtility.GetPlayers())
                {
                    if (player.IsPlayer())
                        playerCount++;
                }
            }
            else
            {
                playerCount = (int)PhotonNetwork.CurrentRoom.CustomProperties["StartingPlayerCount"];
            }
        }

        Vector3[] spawnPoints = GetSpawnPoints(playerCount);

        foreach (Vector3 point in spawnPoints)
        {
            // Create spawn point
            GameObject sp = new GameObject("Spawn point");
            sp.transform.position = point;
            sp.transform.rotation = _checkpoints[0].transform.rotation;
            sp.transform.SetParent(_playerSpawner.transform);
        }
    }

    private Vector3[] GetSpawnPoints(int numberOfPlayers)
    {
        Vector3[] spawnPointsArr = new Vector3[numberOfPlayers];
        for (int i = 0; i < spawnPointsArr.Length; i++)
        {
            spawnPointsArr[i] = _checkpoints[0].transform.position +
                (_checkpoints[0].transform.right * _spawnOffsetSide * (i + 0.5f - (numberOfPlayers / 2f))) +
                _checkpoints[0].transform.forward * _spawnOffsetFront;
        }

        return spawnPointsArr;
    }

    #region Setup methods

    public override ResultType GetResultType()
    {
        return ResultType.MAX_SPEED;
    }

    public override CourseType GetCourseType()
    {
        return CourseType.Speed;
    }

    /// <summary>
    /// Executes logic which is specific to the course type.
    /// Gets called after the last checkpoint is reached or when a checkpoint is skipped.
    /// </summary>
    protected override void AfterCheckpointReached(Checkpoint checkpoint, BoatOwnerProperties networkedProperties)
    {
        int checkpointIndex = _checkpoints.IndexOf(checkpoint);
        int current = networkedProperties.Owner.GetCurrentCheckpoint();

        if (_isClosedLoop)
        {
            if (checkpointIndex == 0 && current == _checkpoints.Count - 1)
            {
                Debug.Log($"Speed record course finished by: {networkedProperties.gameObject}, " +
                    $"Local: {PlayerManager.LocalPlayerInstance}");

                if (networkedProperties.GetComponent<PhotonView>().IsMine)
                {
                    Finish(networkedProperties);
                }
            }
        }
        else
        {
            if (checkpointIndex == _checkpoints.Count - 1)
            {
                Debug.Log($"Speed record course finished by: {networkedProperties.gameObject}, " +
                    $"Local: {PlayerManager.LocalPlayerInstance}");

                if (networkedProperties.GetComponent<PhotonView>().IsMine)
                {
                    Finish(networkedProperties);
                }
            }               
        }

        int remaining = 0;
        if (!networkedProperties.Owner.GetFinished())
        {
            remaining = _checkpoints.Count - checkpointIndex;
        }

        double time = HUD.Instance.StopWatch.GetTime();
        string checkpointCode = remaining.ToString("D2") + "-" + ((int)(time * 1000)).ToString("D8");
        networkedProperties.Owner.UpdateCheckpoint(checkpointIndex, checkpointCode);
    }

    public override void OnAllPlayersReady(List<string> playerOrder)
    {
        if (PhotonNetwork.IsMasterClient)
        {
            ResultTracker.Instance.SetRanksAndPlaces();
        }

        // ==========Workaround==========
        // Clearing the speed records doesn't work after the first one, 
        // because after the first one we jump to campaign levels which don't have
        // speed records for the boats. Campaign levels are made so they can pass
        // any ship if the requirements are met, so we can't just check for course-
        // specific boat. Instead, just clear the records for the first time only,
        // and ignore for the rest fo the levels.
        if (((string[])PhotonNetwork.CurrentRoom.CustomProperties["Courses"]).Length > 1)
        {
            ResultTracker.Instance.DeleteCoursePoints(GameManager.CourseName);
        }
    }

    public override bool IsUsingStartOffset()
    {
        return true;
    }

    public override void HandleRemainingBots()
    {
        LeanTween.delayedCall(5, () =>
        {
            PlayerUtility.DisqualifyRemainingBots();
        });
    }

    #endregion

    #region Editor only

    public new void SetAllData(SpeedRecordCourse other, Checkpoint[] checkpoints)
    {
        base.SetAllData(other, checkpoints);

        _isClosedLoop = other._isClosedLoop;
        _spawnSeparteLanes = other._spawnSeparteLanes;

        _previewPlayerCount = other._previewPlayerCount;
        _spawnOffsetSide = other._spawnOffsetSide;
        _spawnOffsetFront = other._spawnOffsetFront;
        _laneOffset = other._laneOffset;
    }

    [ContextMenu("Generate Additional Lanes")]
    public void GenerateAdditionalLanes()
    {
        if (_lanes.Length != 1)
        {
            Debug.LogError("There should be exactly 1 lane in the Lanes array to generate the others!");
            return;
        }

        GameObject[] newLanes = new GameObject[9];
        newLanes[0] = _lanes[0];
        newLanes[0].SetActive(false);
        for (int i = 1; i < newLanes.Length; i++)
        {
            newLanes[i] = Instantiate<GameObject>(_lanes[0], 
                _lanes[0].transform.position + Vector3.right * _laneOffset * i,
                _lanes[0].transform.rotation,
                transform);
            newLanes[i].SetActive(false);
        }
        _lanes = newLanes;
    }

    #endregion
}
