using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;



#region Availability
#if UNITY_EDITOR
using UnityEditor;
#endif
#endregion

public class SlalomCourse : Course
{
    #region Variables

    [SerializeField]
    [Tooltip("Enable if the slalom course turns around in the end")]
    private bool _secondaryCheckpointsUsed = false;

    [SerializeField]
    [Tooltip("Assign the checkpoint that marks the turnaround point in the course. Must be part of the checkpoints list.")]
    private Checkpoint _lastPrimaryCheckpoint = default;

    [SerializeField]
    private int _previewPlayerCount = 10;

    [SerializeField]
    private float _spawnOffsetSide = 5.0f;

    [SerializeField]
    private float _spawnOffsetFront = -8.0f;

    private int _lastPrimaryCheckpointIndex;

    #endregion



    protected override void AfterStart()
    {
        GenerateSpawnPoints();
        _playerSpawner.RefreshPoints();
        _playerSpawner.SpawnPlayers();

        if (_secondaryCheckpointsUsed)
        {
            if (_lastPrimaryCheckpoint == null)
            {
                Debug.LogError("SlalomCourse/AfterStart: Last primary checkpoint is not assigned!");
                _secondaryCheckpointsUsed = false;
            }
            else
            {
                _lastPrimaryCheckpointIndex = _checkpoints.IndexOf(_lastPrimaryCheckpoint);
                SetSecondaryCheckpointStates(false);
            }
        }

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

    private void SetSecondaryCheckpointStates(bool isEnabled)
    {
        for (int i = 1; i <= _lastPrimaryCheckpointIndex; i++)
        {
            _checkpoints[i].GetComponent<Collider>().enabled = !isEnabled;
        }

        for (int i = _lastPrimaryCheckpointIndex + 1; i < _checkpoints.Count; i++)
        {
            _checkpoints[i].GetComponent<Collider>().enabled = isEnabled;
        }

        if(TryGetComponent(out SecondaryCourseHelper helper))
        {
            if (isEnabled)
                helper.SetSecondaryStates();
            else
                helper.SetPrimaryStates();
        }
    }

    #region Setup methods

    public override ResultType GetResultType()
    {
        return ResultType.TIME;
    }

    public override CourseType GetCourseType()
    {
        return CourseType.Slalom;
    }

    /// <summary>
    /// Executes logic which is specific to the course type.
    /// Gets called after the last checkpoint is reached or when a checkpoint is skipped.
    /// </summary>
    protected override void AfterCheckpointReached(Checkpoint checkpoint, BoatOwnerProperties networkedProperties)
    {
        int checkpointIndex = _checkpoints.IndexOf(checkpoint);
        int current = networkedProperties.Owner.GetCurrentCheckpoint();

        if (checkpointIndex == current + 1)
        {
            Debug.Log("SlalomCourse: Next checkpoint reached");
            Debug.Log($"SlalomCourse: current checkpoint: {current}, checkpointIndex: {checkpointIndex}");
        }
        else if(checkpointIndex > current)
        {
            int count = checkpointIndex - current - 1;
            Debug.Log(string.Format("SlalomCourse: Skipped {0} checkpoints!", count));
        }

        if (checkpointIndex == _checkpoints.Count - 1 && networkedProperties.GetComponent<PhotonView>().IsMine)
        {
            Finish(networkedProperties);
        }

        int remaining = 0;
        if (!networkedProperties.Owner.GetFinished())
        {
            remaining = _checkpoints.Count - checkpointIndex;
        }

        double time = HUD.Instance.StopWatch.GetTime();
        string checkpointCode = remaining.ToString("D2") + "-" + ((int)(time * 1000)).ToString("D8");
        networkedProperties.Owner.UpdateCheckpoint(checkpointIndex, checkpointCode);

        if(_secondaryCheckpointsUsed && checkpoint == _lastPrimaryCheckpoint && networkedProperties.Owner.IsLocal)
        {
            SetSecondaryCheckpointStates(true);
        }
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
        return false;
    }

    public override void HandleRemainingBots()
    {
        PlayerUtility.DisqualifyRemainingBots();
    }

    #endregion

    #region Editor only

    public new void SetAllData(SlalomCourse other, Checkpoint[] checkpoints)
    {
        base.SetAllData(other, checkpoints);

        _previewPlayerCount = other._previewPlayerCount;
        _spawnOffsetSide = other._spawnOffsetSide;
        _spawnOffsetFront = other._spawnOffsetFront;
        _secondaryCheckpointsUsed = other._secondaryCheckpointsUsed;

        int lastPrimaryCheckpointIndex = other._checkpoints.IndexOf(other._lastPrimaryCheckpoint);
        _lastPrimaryCheckpoint = lastPrimaryCheckpointIndex > -1 ? checkpoints[lastPrimaryCheckpointIndex] : null;
    }


    #endregion
}
