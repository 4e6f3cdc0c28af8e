using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;
using Photon.Realtime;
using Dreamteck.Splines;

/// <summary>
/// Base for every course type. Each Awake overwrites the static Instance, so the most recently
/// awakened course is the one used.
/// </summary>
public abstract class Course : MonoBehaviourPunCallbacks
{
    #region Variables 
    [SerializeField] private MeshFilter _minimapMesh = null;
    [SerializeField] protected List<Checkpoint> _checkpoints = null;
    [SerializeField] public PlayerSpawner _playerSpawner = null;
    [SerializeField] private SplineComputer _spline = null;

    [SerializeField] public int _penaltyAmount = 5;
    [SerializeField] public float _timeLimit = -1;
    [SerializeField] string[] _staticResults = new string[0];

    #region Getters / Setters
    public static Course Instance { get; private set; }
    #endregion Getters / Setters
    #endregion Variables

    #region Unity Callbacks
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        HUD.Instance?.StopWatch.RegisterTimeoutListener(DisqualifyLocalPlayer);
        // In offline mode the timeout is always -1, whatever _timeLimit holds.
        HUD.Instance?.StopWatch.SetTimeout(PhotonNetwork.OfflineMode ? -1 : _timeLimit);
        // AfterStart runs before the static results are added and before penalties are reset.
        AfterStart();
        if (PhotonNetwork.InRoom && RoomPropertiesUtility.IsCampaignMode())
        {
            RegisterStaticResults();
        }

        // Only the master client resets every player's penalty to 0.
        if (PhotonNetwork.IsMasterClient)
        {
            foreach (IPlayer p in PlayerUtility.GetPlayers())
            {
                p.SetPenalty(0);
            }
        }
    }

    /// <summary>
    /// Unity calls this when the component is reset in the editor. It collects checkpoints tagged
    /// "Checkpoint" from direct children and grandchildren in hierarchy order, and deeper levels
    /// are ignored.
    /// </summary>
    void Reset()
    {
        _checkpoints = new List<Checkpoint>();
        foreach (Transform t in transform)
        {
            if (t.tag == "Checkpoint")
            {
                _checkpoints.Add(t.GetComponent<Checkpoint>());
            }
            else
            {
                foreach (Transform child in t)
                {
                    if (child.tag == "Checkpoint")
                    {
                        _checkpoints.Add(child.GetComponent<Checkpoint>());
                    }
                }
            }
        }

        GameObject spawnPoints = GameObject.Find("Player Spawn points");
        if (spawnPoints != null)
        {
            _playerSpawner = spawnPoints.GetComponent<PlayerSpawner>();
        }
    }
    #endregion Unity Callbacks

    #region Abstract methods

    public enum ResultType { TIME, MAX_SPEED };
    
    public abstract ResultType GetResultType();
    
    public abstract CourseType GetCourseType();

    protected abstract void AfterCheckpointReached(Checkpoint checkpoint, BoatOwnerProperties networkedProperties);
    protected abstract void AfterStart();
    
    public abstract void OnAllPlayersReady(List<string> playerOrder);
    /// <summary>
    /// Gets whether the course uses startOffset property
    /// </summary>
    /// <returns>True if start offset will be used and false if not</returns>
    public abstract bool IsUsingStartOffset();
    public abstract void HandleRemainingBots();
    #endregion Abstract methods

    private void RegisterStaticResults()
    {
        string[] ranks = { "Gold", "Silver", "Bronze" };
        // The starting player count grows by the number of static results, capped at 3.
        GameManager.OverrideStartingPlayerCount(Mathf.Min(_staticResults.Length, 3) + GameManager.StartingPlayerCount);
        
        for (int i = 0; i < _staticResults.Length && i < 3; i++)
        {
            double time = 0;
            // Entries are "minutes:seconds:hundredths", so "1:23:45" gives 60 + 23 + 0.45 = 83.45
            // seconds. A malformed entry or one with fewer than three parts throws.
            string[] timeParts = _staticResults[i].Split(':');
            time += Int32.Parse(timeParts[0]) * 60;
            time += Int32.Parse(timeParts[1]);
            time += Int32.Parse(timeParts[2]) / 100.0;
            // Mock players are named after the rank, and their flag name is built from it.
            MockPlayer p = new MockPlayer(ranks[i], ranks[i], -1, -1);
            BoatData d = new BoatData();
            d.Flag = "misc_flag_" + ranks[i].ToLower();
            p.SetBoatData(d);

            PlayerResult result = new PlayerResult(p, time, 0f, 0f, false, GetResultType());
            HUD.Instance.Scoreboard.AddPlayerResult(p, result);
        }
    }

    public Mesh GetMinimap()
    {
        if (_minimapMesh == null) return null;
        return _minimapMesh.sharedMesh;
    }

    public List<Checkpoint> GetCheckpoints()
    {
        return _checkpoints;
    }

    public void OnCheckpointReached(Checkpoint checkpoint, GameObject player)
    {
        // When connected, only the client that owns the boat handles the hit. When not connected,
        // every hit is handled.
        if (PhotonNetwork.IsConnected && !player.GetPhotonView().IsMine)
        {
            return;
        }
        BoatOwnerProperties playerProperties = player.GetComponent<BoatOwnerProperties>();
        AfterCheckpointReached(checkpoint, playerProperties);
    }
    
    /// <summary>
    /// Adds a penalty and plays a sound when a player reaches a penalty area
    /// </summary>
    /// <param name="penaltyArea">Penalty area</param>
    /// <param name="player">Player who entered penalty area</param>
    /// <param name="sound">The sound to be played on penalty area reach</param>
    public void OnPenaltyAreaReached(PenaltyArea penaltyArea, GameObject player, AudioClip sound)
    {
        if (PhotonNetwork.IsConnected && !player.GetPhotonView().IsMine)
        {
            return;
        }
        BoatOwnerProperties playerProperties = player.GetComponent<BoatOwnerProperties>();
        // One unit adds _penaltyAmount seconds.
        AddPenalty(playerProperties, 1);
        Debug.Log(_penaltyAmount + "s penalty added for " + playerProperties.Owner.NickName);
        AudioManager.PlaySoundEffect(sound, 1f);
    }

    public void DisqualifyLocalPlayer()
    {
        if (PlayerUtility.GetLocalPlayer().IsPlayer())
        {
            Disqualify(PlayerManager.LocalPlayerInstance.GetComponent<BoatOwnerProperties>());
        }
    }

    public void Disqualify(BoatOwnerProperties boatOwnerProperties)
    {
        Finish(boatOwnerProperties, true);
    }

    public void Finish(BoatOwnerProperties boatOwnerProperties, bool disqualified = false)
    {
        // A player can finish only once. The flag is set before the time is read, so a second call
        // returns early.
        if (boatOwnerProperties.Owner.GetFinished()) { return; }

        boatOwnerProperties.Owner.SetFinished(true);

        double endTime;
        if (boatOwnerProperties.Owner.IsLocal)
        {
            // The local player's time comes from the stopwatch. A remote player's time is network
            // time minus their start time.
            endTime = HUD.Instance.StopWatch.StopCounting();
            HUD.Instance.ShowScoreboard();
        }
        else
        {
            endTime = PhotonNetwork.Time - boatOwnerProperties.Owner.GetStartTime();
        }

        int penalty = boatOwnerProperties.Owner.GetPenalty();
        switch(GetResultType())
        {
            case ResultType.TIME:
                // Penalty seconds are added to the result value for both result types.
                boatOwnerProperties.GetComponent<PlayerManager>().ShowTimeResultForAll(endTime + penalty, penalty, disqualified);
                break;
            case ResultType.MAX_SPEED:
                boatOwnerProperties.GetComponent<PlayerManager>().ShowSpeedResultForAll(endTime + penalty, penalty, disqualified);
                break;
        }
		
		Debug.Log($"Course/Finish: {boatOwnerProperties.Owner.NickName} Finished with time: ({endTime}), disqualified: {disqualified}\n");
    }

    /// <summary>
    /// Adds penalty to BoatOwner
    /// </summary>
    /// <param name="boatOwnerProperties">Player for whom penalty is added</param>
    /// <param name="amount">Number of penalties of set amount</param>
    public void AddPenalty(BoatOwnerProperties boatOwnerProperties, int amount)
    {
        // No penalties are added after a player has finished.
        if (boatOwnerProperties.Owner.GetFinished()) { return; }
        
        int penalty = boatOwnerProperties.Owner.GetPenalty();
        // With _penaltyAmount 5, amount 1 and a current penalty of 10, the new penalty is 15.
        penalty += _penaltyAmount * amount;
        boatOwnerProperties.Owner.SetPenalty(penalty);
        
        if (boatOwnerProperties.Owner.IsLocal)
        {
            Debug.Log("Setting penalty for local player to " + penalty);
            HUD.Instance.StopWatch.SetPenalty(penalty);
        }
    }

    public void SetSpline(SplineComputer spline)
    {
        _spline = spline;
    }

    /// <summary>
    /// Gets spline for sorting bots based on course progress
    /// </summary>
    /// <param name="place">Place of the player on course</param>
    /// <returns>SplineComputer</returns>
    public virtual SplineComputer GetSpline(int place)
    {
        return _spline;
    }

    #region InstantiationOverrides
    /// <summary>
    /// Copies configuration from another course. The checkpoint list is rebuilt from the given
    /// array, while _staticResults keeps the same array reference.
    /// </summary>
    public virtual void SetAllData(Course other, Checkpoint[] checkpoints)
    {
        _minimapMesh = other._minimapMesh;
        _penaltyAmount = other._penaltyAmount;
        _timeLimit = other._timeLimit;
        _playerSpawner = other._playerSpawner;
        _spline = other._spline;
        _staticResults = other._staticResults;

        _checkpoints = new List<Checkpoint>(checkpoints);
    }
    #endregion InstantiationOverrides

    public float GetTimeLimit()
    {
        return _timeLimit;
    }
}
