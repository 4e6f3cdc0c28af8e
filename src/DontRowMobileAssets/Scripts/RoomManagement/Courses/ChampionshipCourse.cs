/*
 * Runs one round of a knockout boat race in which the racers at places p and n-1-p share a track,
 * each on a lane of its own. On start it checks the player count, builds spawn points from the
 * first n lanes in lane order and spawns the players. It then shows the guide arrow only on the
 * local racer's lane and names the opponent on the HUD. The place-to-lane mapping in
 * GetLocalCourse and the spawn order in ReorderSpawnPoints must stay in step, because the same
 * mapping routes checkpoint hits and splines to each racer's lane. An editor command builds eight
 * lanes from two.
 */
using Dreamteck.Splines;
using Photon.Pun;
using Photon.Pun.UtilityScripts;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class ChampionshipCourse : Course
{
    [SerializeField]
    private ChampionshipSubcourse[] _subcourses;
    [SerializeField]
    private float _soubcourseOffset = 150f;

    /// <summary>
    /// Opponent lookup keyed by round size: entry n maps place p to place n-1-p, so with 8 racers
    /// place 0 meets place 7 and place 2 meets place 5.
    /// </summary>
    private readonly Dictionary<int, List<int>> _pairTable = new();

    private int _playerCount;

    protected override void AfterStart()
    {
        // Filled once here; only round sizes 2, 4 and 8 are keyed.
        _pairTable.Add(2, new() { 1, 0 });
        _pairTable.Add(4, new() { 3, 2, 1, 0 });
        _pairTable.Add(8, new() { 7, 6, 5, 4, 3, 2, 1, 0 });

        // Runs first: when more players joined than the round expects, it throws, and AfterStart
        // stops before anything spawns.
        CheckDesiredPlayerCount();

        // The generated spawn points are parented under the spawner before it refreshes its points
        // and spawns.
        GenerateSpawnPoints();
        _playerSpawner.RefreshPoints();
        _playerSpawner.SpawnPlayers();

        var spectatorWarper = GetComponent<SpectatorWarpHelper>();
        if(spectatorWarper != null)
        {
            // One spectator view per pair: 8 racers give 4 views, 2 racers give 1, and 1 racer
            // gives max(1, 0) = 1.
            spectatorWarper.SetCourseCount(Mathf.Max(1, GameManager.DesiredPlayerCount / 2));
        }


        if (PlayerUtility.GetLocalPlayer().IsPlayer())
        {
            // In championship we use the race order instead of the scoreboard order
            int localPlayerNumber = PhotonNetwork.LocalPlayer.GetPlayerNumber();
            // GetPlace gives -1 when no race place is set, and the Photon player number is then
            // kept as the place.
            int localPlayerPlace = PlayerUtility.GetLocalPlayer().GetPlace();
            if (localPlayerPlace > -1)
            {
                localPlayerNumber = localPlayerPlace;
            }

            // Local lane from the place, e.g. with 8 racers place 5 is on subcourse 5 and place 1
            // is on subcourse 2.
            var localSubcourse = GetLocalCourse(GameManager.DesiredPlayerCount, localPlayerNumber);
            for (int i = 0; i < _subcourses.Length; i++)
            {
                _subcourses[i].ShowGuideArrow(_subcourses[i] == localSubcourse);
            }

            if (GameManager.DesiredPlayerCount > 1)
            {
                // Opponent place from the pair table, e.g. with 4 racers place 1 meets place 2.
                int opponentPlace = _pairTable[GameManager.DesiredPlayerCount][localPlayerNumber];
                ShowRaceNamesOnHUD(localPlayerNumber, opponentPlace);
            }
        }
        else
        {
            foreach (var subcourse in _subcourses)
            {
                subcourse.ShowGuideArrow(false);
            }
        }

        HUD.Instance.Scoreboard.AddAllPlayersReadyListener(OnAllPlayersReady);
        for (int i = 0; i < _subcourses.Length; i++)
        {
            _subcourses[i].AfterStart();
            // Every subcourse sets up its checkpoint colliders, then only the first
            // DesiredPlayerCount lanes stay active; with 4 racers subcourses 4 to 7 are hidden.
            _subcourses[i].gameObject.SetActive(i < GameManager.DesiredPlayerCount);
        }
    }

    /// <summary>
    /// Finds the non-spectator whose place equals pairPlace (if several match, the last one in the
    /// list is used) and shows both nicknames with 1-based places, e.g. places 0 and 7 appear as 1
    /// and 8. Nothing is shown when the room has one player or no opponent matches.
    /// </summary>
    private void ShowRaceNamesOnHUD(int localPlace, int pairPlace)
    {
        if (GameManager.GetPlayerCount() <= 1)
        {
            return;
        }

        IPlayer opponent = null;
        foreach (var player in PlayerUtility.GetPlayers())
        {
            if (player.IsSpectator())
            {
                continue;
            }
            if (player.GetPlace() == pairPlace)
            {
                opponent = player;
            }
        }

        if (opponent != null)
        {
            HUD.Instance.ShowOpponents(PhotonNetwork.NickName, opponent.NickName, localPlace + 1, pairPlace + 1);
        }
    }

    /// <summary>
    /// Offline the count falls back to 1, so only subcourse 0 gets a spawn point. Each chosen spawn
    /// transform is copied into a new object under the spawner, in the reordered lane order.
    /// </summary>
    private void GenerateSpawnPoints()
    {
        int numberOfPlayers = 1;
        if (PhotonNetwork.IsConnected)
        {
            numberOfPlayers = GameManager.DesiredPlayerCount;
        }

        Transform[] spawnPoints = GetSpawnPoints(numberOfPlayers);
        spawnPoints = ReorderSpawnPoints(numberOfPlayers, spawnPoints);
        foreach (Transform point in spawnPoints)
        {
            GameObject spawnPoint = new("Spawn point");
            spawnPoint.transform.position = point.position;
            spawnPoint.transform.rotation = point.rotation;
            spawnPoint.transform.SetParent(_playerSpawner.transform);
        }
    }

    /// <summary>
    /// Takes the spawn transforms of subcourses 0 to n-1 in index order and activates each lane
    /// first; array index equals subcourse index.
    /// </summary>
    private Transform[] GetSpawnPoints(int numberOfPlayers)
    {
        var spawnPoints = new Transform[numberOfPlayers];
        for (int i = 0; i < numberOfPlayers; i++)
        {
            _subcourses[i].gameObject.SetActive(true);
            spawnPoints[i] = _subcourses[i].GetSpawnpoint();
        }

        return spawnPoints;
    }

    /// <summary>
    /// Puts entry i on the lane that GetLocalCourse gives for place i, so the two must change
    /// together. With 8 racers the order is subcourses 0,2,4,6,7,5,3,1, which puts place 0 and its
    /// opponent at place 7 on subcourses 0 and 1, the two lanes of one track.
    /// </summary>
    private Transform[] ReorderSpawnPoints(int numberOfPlayers, Transform[] spawnPoints)
    {
        switch (numberOfPlayers)
        {
            case 1:
            case 2:
                return spawnPoints;
            case 4:
                var reordered_4_spawnpoints = new Transform[numberOfPlayers];
                reordered_4_spawnpoints[0] = spawnPoints[0];
                reordered_4_spawnpoints[1] = spawnPoints[2];
                reordered_4_spawnpoints[2] = spawnPoints[3];
                reordered_4_spawnpoints[3] = spawnPoints[1];
                return reordered_4_spawnpoints;
            case 8:
                var reordered_8_spawnpoints = new Transform[numberOfPlayers];
                reordered_8_spawnpoints[0] = spawnPoints[0];
                reordered_8_spawnpoints[1] = spawnPoints[2];
                reordered_8_spawnpoints[2] = spawnPoints[4];
                reordered_8_spawnpoints[3] = spawnPoints[6];

                reordered_8_spawnpoints[4] = spawnPoints[7];
                reordered_8_spawnpoints[5] = spawnPoints[5];
                reordered_8_spawnpoints[6] = spawnPoints[3];
                reordered_8_spawnpoints[7] = spawnPoints[1];
                return reordered_8_spawnpoints;
            default:
                break;
        }

        return null;
    }

    /// <summary>
    /// Maps a race place to its lane. With 1 or 2 racers the place is the index, with 4 racers
    /// places 0 to 3 use subcourses 0,2,3,1, and with 8 racers they use 0,2,4,6,7,5,3,1. Paired
    /// places land on lanes 2k and 2k+1, e.g. with 4 racers places 1 and 2 get subcourses 2 and 3.
    /// </summary>
    private ChampionshipSubcourse GetLocalCourse(int numberOfPlayers, int playerPlace)
    {
        switch (numberOfPlayers)
        {
            case 1:
            case 2:
                return _subcourses[playerPlace];
            case 4:
                switch (playerPlace)
                {
                    case 0:
                        return _subcourses[0];
                    case 1:
                        return _subcourses[2];
                    case 2:
                        return _subcourses[3];
                    case 3:
                        return _subcourses[1];
                    default:
                        break;
                }
                break;
            case 8:
                switch (playerPlace)
                {
                    case 0:
                        return _subcourses[0];
                    case 1:
                        return _subcourses[2];
                    case 2:
                        return _subcourses[4];
                    case 3:
                        return _subcourses[6];
                    case 4:
                        return _subcourses[7];
                    case 5:
                        return _subcourses[5];
                    case 6:
                        return _subcourses[3];
                    case 7:
                        return _subcourses[1];
                    default:
                        break;
                }
                break;
            default:
                break;
        }

        return null;
    }

    /// <summary>
    /// Compares the room's player count with the expected round size. An odd count or a shortfall
    /// only logs a warning; a surplus ends the game from the master client and then throws on every
    /// client so the caller stops.
    /// </summary>
    private void CheckDesiredPlayerCount()
    {
        _playerCount = GameManager.GetPlayerCount();
        if (_playerCount != 1 && _playerCount != 2 && _playerCount != 4 && _playerCount != 8 && _playerCount != 3)
        {
            Debug.LogWarning($"{nameof(ChampionshipCourse)}/AfterStart: Illegal number of players: {_playerCount}. (Expected 1, 2, 4 or 8 (maybe 3 if both players get disqualified in a race during the quater finals)" + ").");
        }

        if (_playerCount != GameManager.DesiredPlayerCount)
        {
            Debug.LogWarning($"{nameof(ChampionshipCourse)}/AfterStart: Number of players does not match desired player count. ({_playerCount} instead of {GameManager.DesiredPlayerCount})");
            if (_playerCount > GameManager.DesiredPlayerCount)
            {
                if (PhotonNetwork.IsMasterClient)
                {
                    GameManager.Instance.EndGame();
                }
                throw new System.SystemException($"Player count is more than the desired player count. Ending the game...");
            }
        }
    }
    private PlayerResult GetPairResult(BoatOwnerProperties networkedProperties)
    {
        if (GameManager.StartingPlayerCount == 1)
        {
            return null;
        }

        int place = networkedProperties.Owner.GetPlace();
        Debug.Log($"{nameof(ChampionshipCourse)}/GetPairResult: Desired player count: {GameManager.DesiredPlayerCount}, Player rank is: {place}");
        var pairPlace = _pairTable[GameManager.DesiredPlayerCount][place];
        Debug.Log($"{nameof(ChampionshipCourse)}/GetPairResult: Pair rank is: {pairPlace}");
        return ResultTracker.Instance.GetChampionshipResult(GameManager.CourseName + GameManager.DesiredPlayerCount, pairPlace);
    }

    public override ResultType GetResultType()
    {
        return ResultType.TIME;
    }

    public override CourseType GetCourseType()
    {
        return CourseType.Championship;
    }

    /// <summary>
    /// Hits from racers who already finished are ignored. The checkpoint is checked only against
    /// the owner's lane. The subcourse returns true both on the final checkpoint and on an
    /// out-of-order hit, and in the second case it has already set the disqualified flag that is
    /// read here and passed to Finish.
    /// </summary>
    protected override void AfterCheckpointReached(Checkpoint checkpoint, BoatOwnerProperties networkedProperties)
    {
        var owner = networkedProperties.Owner;
        if (owner.GetFinished())
        {
            return;
        }
        var placeSubcourse = GetLocalCourse(GameManager.DesiredPlayerCount, owner.GetPlace());
        bool finished = placeSubcourse.OnCheckpointReached(checkpoint, networkedProperties);
        if (finished)
        {
            bool disqualified = networkedProperties.Owner.GetDisqualified();
            Finish(networkedProperties, disqualified);
        }
    }

    public override void OnAllPlayersReady(List<string> playerOrder)
    {
    }

    public override bool IsUsingStartOffset()
    {
        return false;
    }

    public override void HandleRemainingBots()
    {
        PlayerUtility.DisqualifyRemainingChampionshipBots();
    }

    /// <summary>
    /// Spline of the lane a given place races on, using the same place-to-lane mapping as spawning.
    /// </summary>
    public override SplineComputer GetSpline(int place)
    {
        return GetLocalCourse(GameManager.DesiredPlayerCount, place).GetSpline();
    }

    /// <summary>
    /// Editor command that grows two lanes into eight. Subcourse 0 is cloned three times, shifted
    /// along world right by the offset times 1, 2 and 3 (150, 300 and 450 with the default), and
    /// each clone's first child is taken as the second lane of that track. The clones are left
    /// inactive, and subcourse 1 is expected to be the first child of subcourse 0.
    /// </summary>
    [ContextMenu("Generate Additional Subcourses")]
    public void GenerateAdditionalLanes()
    {
        if (_subcourses.Length != 2)
        {
            Debug.LogError("There should be exactly 2 subcourses in the Subcourses array to generate the others!");
            return;
        }

        var subcourses = new ChampionshipSubcourse[8];
        subcourses[0] = _subcourses[0];
        subcourses[1] = _subcourses[1];

        int index = 2;
        int courseMultiplier = 1;
        while (index < subcourses.Length)
        {
            subcourses[index] = Instantiate(_subcourses[0], _subcourses[0].transform.position + _soubcourseOffset * courseMultiplier * Vector3.right, _subcourses[0].transform.rotation, transform);
            // Names follow the lane index, e.g. the first clone is "Track 1 - Route 2" and its
            // child is "Track 1 - Route 3".
            subcourses[index].gameObject.name = $"Track {courseMultiplier} - Route {index}";
            subcourses[index + 1] = subcourses[index].transform.GetChild(0).GetComponent<ChampionshipSubcourse>();
            subcourses[index + 1].gameObject.name = $"Track {courseMultiplier} - Route {index + 1}";

            subcourses[index].gameObject.SetActive(false);
            index += 2;
            courseMultiplier++;
        }

        _subcourses = subcourses;
    }
}
