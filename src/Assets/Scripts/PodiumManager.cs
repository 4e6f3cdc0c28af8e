/*
 * Runs the end-of-session screen. Start collects summed results from ResultTracker, sorts them by
 * points, and resolves the room's map ids into map data; in campaign mode it also saves the local
 * player's result and money before leaving the Photon room. It then places up to three podiums,
 * with tied players sharing a height, and raises them once the loading screen has faded. It also
 * builds the overall, speed, slalom, circuit and championship boards. ShowScoreboard crossfades
 * from podiums to boards, and Leave either returns to the main menu or first plays the queued
 * rewards.
 */
using Photon.Pun;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PodiumManager : MonoBehaviourPunCallbacks
{
    public static PodiumManager Instance { get; private set; }

    [SerializeField] private TMP_Text _leaveGameButtonText;

    [SerializeField]
    private Podium[] _defaultPodiums;

    [SerializeField]
    private CanvasGroup _scoreboardHolder;
    [SerializeField]
    private CanvasGroup _podiums;

    [SerializeField]
    private RectTransform _leaderboardLayout;
    [SerializeField]
    private ScoreboardItem _leaderboardItemPrefab;

    [SerializeField]
    private RectTransform _speedRecordScoreboard;
    [SerializeField]
    private GameObject _speedRecordPointsHeader;
    [SerializeField]
    private ScoreboardItem _speedRecordItemPrefab;

    [SerializeField]
    private RectTransform _slalomScoreboard;
    [SerializeField]
    private RectTransform _manoeuvrabilityScoreboard;
    [SerializeField]
    private ScoreboardItem _timeItemPrefab;
    [SerializeField]
    private ChampionshipScoreboard _championshipScoreboard;

    [SerializeField]
    private SteppingScrollRect _scoreboardScroller;
    [SerializeField]
    private CourseOptions _courseOptions;
    [SerializeField]
    private UnlockManager _unlockManager;

    /// <summary>
    /// Summed results, highest points first; index 0 is first place, and SaveResult, InitPodiums,
    /// GetPlayerNameAtPosition and the general leaderboard all read this list.
    /// </summary>
    private List<PlayerResult> _playersOrderedByPoint;
    /// <summary>
    /// The podiums actually in use, in rank order; ties add clones here, and ShowPodiums animates
    /// every entry.
    /// </summary>
    private List<Podium> _podiumInstances;
    private bool _isCampaign = false;
    private List<MapData> _mapDataList;

    private void Awake()
    {
        if (PhotonNetwork.IsMasterClient)
        {
            // An EmptyRoomTtl of zero makes Photon drop the room as soon as its last player
            // leaves, which each client here does in Start.
            PhotonNetwork.CurrentRoom.EmptyRoomTtl = 0;
        }
    }

    private void Start()
    {
        // Instance is assigned in Start, not Awake, so other scripts should not read it from their
        // own Awake.
        Instance = this;

        _playersOrderedByPoint = new List<PlayerResult>();

        // Order matters: results and map data must be loaded before SaveResult looks up the local
        // player and the first map, before InitPodiums reads the ordering, and before
        // FillScoreboard runs. _isCampaign must also be set before FillScoreboard, which uses it
        // to hide points.
        LoadResults();
        FetchMapDataList();

        if (PhotonNetwork.InRoom)
        {
            if (RoomPropertiesUtility.IsCampaignMode())
            {
                _isCampaign = true;
                _leaveGameButtonText.text = "Back to map";

                SaveResult();
                _unlockManager.UnlockEarnedAchievements();
            }
            PhotonNetwork.LeaveRoom();
        }

        _podiumInstances = new List<Podium>();
        InitPodiums();

        if (LoadingScreen.Instance != null)
        {
            // Podiums start rising only after the loading screen has faded out, or after a
            // one-second delay when there is no loading screen.
            LoadingScreen.Instance.FadeOut().setOnComplete(ShowPodiums);
        }
        else
        {
            LeanTween.delayedCall(1f, ShowPodiums);
        }
        _scoreboardHolder.alpha = 0f;

        FillScoreboard();

        // Stop the music
        AudioManager.PlayMusic(null);
    }

    private void FetchMapDataList()
    {
        // Each id is resolved into map data in the order the room lists them; SaveResult uses only
        // the first entry.
        string[] mapIds = RoomPropertiesUtility.GetMap();
        _mapDataList = new List<MapData>();
        for (int i = 0; i < mapIds.Length; i++)
        {
            Debug.Log("FetchMapDataList: mapIds[" + i + "]: " + mapIds[i]);
            _mapDataList.Add(_courseOptions.GetMapDataByName(mapIds[i]));
        }
    }

    void SaveResult()
    {
        Debug.Log("PodiumManager=SaveResults: Saving result for " + PhotonNetwork.LocalPlayer.NickName);
        // The local player is matched by nickname; if no summed result carries it, nothing is
        // saved or rewarded.
        PlayerResult playerResult = _playersOrderedByPoint.Find(p => p.PlayerName == PhotonNetwork.LocalPlayer.NickName);
        Debug.Log("local result = " + playerResult?.ToString());
        if (playerResult == null)
        {
            return;
        }

        MapData mapData = _mapDataList[0];
        SavedMapData saveData = SaveManager.Instance.Maps.Find(m => m.UniqueName == mapData.UniqueName);
        // Money past the map's cap is paid at a tenth. With a cap of 100, 90 already earned and 50
        // new, the full-rate part is 10 and the rest gives floor(40 × 0.1) = 4, so 14 in all. Once
        // earned money exceeds the cap, the full-rate part clamps to 0 and only the tenth remains.
        int moneyEarned = Mathf.FloorToInt(playerResult.Points * mapData.MoneyScale);
        if (mapData.MaxMoneyBeforeDeduction <= (saveData.EarnedMoney + moneyEarned))
        {
            int moneyForFullReward = mapData.MaxMoneyBeforeDeduction - saveData.EarnedMoney;
            moneyForFullReward = Mathf.Max(0, moneyForFullReward);
            moneyEarned = moneyForFullReward + Mathf.FloorToInt((moneyEarned - moneyForFullReward) * 0.1f);
        }
        Debug.Log("Money earned: " + playerResult.Points + ", after correction: " + moneyEarned);

        SaveManager.Instance.SaveResult(mapData.UniqueName, playerResult.Time, playerResult.MaxSpeed, moneyEarned, playerResult.Rank);
        // The result is saved locally, posted to the game server by a coroutine, and queued as a
        // reward that Leave later shows.
        StartCoroutine(GameServer.PostCourseResult(mapData.UniqueName, playerResult));

        RewardPopup.Instance.AddMoneyReward(moneyEarned);
    }

    public void Leave()
    { 
        // In a campaign, the scene change is deferred until the player has clicked through every
        // queued reward.
        if (_isCampaign)
        {
            RewardPopup.Instance.SetActionAfterLastReward(() =>
                LoadingScreen.Instance.FadeIn("Leaving game").setOnComplete(() => SceneManager.LoadScene("Campaign reset scene"))
                );
            RewardPopup.Instance.ShowNextReward();
        }
        else if (LoadingScreen.Instance == null)
        {
            SceneManager.LoadScene("Main Menu scene");
        }
        else
        {
            LoadingScreen.Instance.FadeIn("Leaving game").setOnComplete(() => SceneManager.LoadScene("Main Menu scene"));
        }
    }

    public string GetPlayerNameAtPosition(int position)
    {
        // Position is 1-based: position 1 reads index 0, and a position beyond the result count
        // returns null.
        if (_playersOrderedByPoint.Count <= position - 1)
        {
            return null;
        }

        return _playersOrderedByPoint[position - 1].PlayerName;
    }

    void LoadResults()
    {
        if (ResultTracker.Instance == null)
        {
            Debug.LogWarning("Result tracker instance not found. Ignoring results.");
            return;
        }

        foreach (var result in ResultTracker.Instance.GetSumResults().Values)
        {
            _playersOrderedByPoint.Add(result);
        }

        // Negating the comparison sorts by points, highest first; List.Sort is not stable, so
        // players with equal points may come out in any order.
        _playersOrderedByPoint.Sort((PlayerResult result1, PlayerResult result2) => -result1.Points.CompareTo(result2.Points));

        Debug.Log("PodiumManager/LoadResults: Players ordered by time:");
        foreach (var result in _playersOrderedByPoint)
        {
            Debug.Log(string.Format("PodiumManager/LoadResults: Player: {0}, points: {1}", result.PlayerName, result.Points));
        }
    }

    void InitPodiums()
    {
        foreach (var podium in _defaultPodiums)
        {
            podium.gameObject.SetActive(false);
        }

        // At most three podiums are filled, and fewer when fewer players have results; any podium
        // not reached stays hidden.
        for (int i = 0; i < 3 && i < _playersOrderedByPoint.Count; i++)
        {
            int currentResult = _playersOrderedByPoint[i].Points;
            // int.MaxValue stands in for the score above first place, so a first-place score below
            // it takes the default-podium branch.
            int lastResult = int.MaxValue;
            if (i > 0)
            {
                lastResult = _playersOrderedByPoint[i - 1].Points;
            }

            if (currentResult != lastResult)
            {
                _defaultPodiums[i].gameObject.SetActive(true);
                Debug.Log("PodiumManager/InitPodiums: Setting default podium to active");
                // A FlagIndex other than -1 selects the flag by index; -1 means the flag is
                // identified by FlagName instead.
                if (_playersOrderedByPoint[i].FlagIndex != -1)
                {
                    _defaultPodiums[i].InitWithPlayerNameAndLogo(_playersOrderedByPoint[i].PlayerName, _playersOrderedByPoint[i].FlagIndex);
                }
                else
                {
                    _defaultPodiums[i].InitWithPlayerNameAndFlag(_playersOrderedByPoint[i].PlayerName, _playersOrderedByPoint[i].FlagName);
                }
                _podiumInstances.Add(_defaultPodiums[i]);
            }
            else
            {
                // On a tie, the previous podium is cloned at this slot's position, copying its
                // serialized place number, so the tied player animates like the player above; the
                // y is then aligned to that podium. Example: points 30, 30, 20 put the second
                // player on a copy of the first podium at first-place height, and the third player
                // on the third default podium.
                Podium podiumInstance = Instantiate(_podiumInstances[i - 1], _defaultPodiums[i].transform.position, _defaultPodiums[i].transform.rotation, _defaultPodiums[i].transform.parent);
                // join with the previous podium's height
                podiumInstance.transform.position = new Vector3(podiumInstance.transform.position.x, _podiumInstances[i - 1].transform.position.y, podiumInstance.transform.position.z);
                podiumInstance.gameObject.SetActive(true);
                Debug.Log("PodiumManager/InitPodiums: Setting override podium to active");
                if (_playersOrderedByPoint[i].FlagIndex != -1)
                {
                    podiumInstance.InitWithPlayerNameAndLogo(_playersOrderedByPoint[i].PlayerName, _playersOrderedByPoint[i].FlagIndex);
                }
                else
                {
                    podiumInstance.InitWithPlayerNameAndFlag(_playersOrderedByPoint[i].PlayerName, _playersOrderedByPoint[i].FlagName);
                }
                _podiumInstances.Add(podiumInstance);
            }
        }
    }

    public void ShowPodiums()
    {
        foreach (var podium in _podiumInstances)
        {
            podium.ShowPodium();
        }
    }

    void FillScoreboard()
    {
        if (ResultTracker.Instance == null)
        {
            return;
        }

        ResultTracker.Instance.PrintAllResults();
        // general leaderboard
        for (int i = 0; i < _playersOrderedByPoint.Count; i++)
        {
            PlayerResult player = _playersOrderedByPoint[i];
            ScoreboardItem instance = Instantiate(_leaderboardItemPrefab, _leaderboardLayout);
            instance.transform.localScale = Vector3.one;
            instance.transform.SetParent(_leaderboardLayout);
            instance.InitializeForLeaderboard(player);
            // The general leaderboard keeps the rank carried by each PlayerResult rather than
            // recomputing it from points.
            instance.SetRank(player.Rank, player.Points);
            instance.ShowPoints(!_isCampaign);
        }

        // MaxSpeed
        MapData speedCourse = _mapDataList.Find(md => md.Type == CourseType.Speed);
        // Results are keyed by the course's first scene name; when that key has no results, the
        // whole speed display is hidden.
        string speedSceneName = speedCourse == null ? "" : speedCourse.SceneNames[0];
        if (ResultTracker.Instance.GetResults().TryGetValue(speedSceneName, out var speedResults))
        {
            int rank = 1;
            float lastScore = Int32.MaxValue;
            // The points column shows only when the session has a single course and is not a
            // campaign; each row below follows the header's state.
            _speedRecordPointsHeader.SetActive(ResultTracker.Instance.GetResults().Count == 1 && !_isCampaign);
            speedResults.Sort((PlayerResult emp1, PlayerResult emp2) =>
            {
                // bool.CompareTo orders false before true, so qualified players come first, and
                // each group is sorted by top speed, fastest first.
                int disqualified = emp1.Disqualified.CompareTo(emp2.Disqualified);
                if (disqualified == 0)
                {
                    return -emp1.MaxSpeed.CompareTo(emp2.MaxSpeed);
                }
                return disqualified;
            });
            for (int i = 0; i < speedResults.Count; i++)
            {
                ScoreboardItem instance = Instantiate(_timeItemPrefab, _speedRecordScoreboard);
                instance.transform.SetParent(_speedRecordScoreboard);
                instance.transform.localScale = Vector3.one;
                instance.Initialize(speedResults[i]);
                instance.ShowPoints(_speedRecordPointsHeader.activeSelf);
                float score = speedResults[i].MaxSpeed;
                // Competition ranking: equal scores share a rank, and the next distinct score
                // jumps to its row number, so speeds 50, 50, 40 rank 1, 1, 3. Row 0 always gets
                // rank 1, either through i + 1 or through the initial value.
                if (score != lastScore)
                {
                    rank = i + 1;
                }
                instance.SetRank(rank, speedResults[i].Points);
                lastScore = score;
            }
        }
        else
        {
            _speedRecordScoreboard.GetComponentInParent<IScoreDisplay>().gameObject.SetActive(false);
        }

        // Slalom
        MapData slalomCourse = _mapDataList.Find(md => md.Type == CourseType.Slalom);
        string slalomSceneName = slalomCourse == null ? "" : slalomCourse.SceneNames[0];
        if (ResultTracker.Instance.GetResults().TryGetValue(slalomSceneName, out var slalomResults))
        {
            int rank = 1;
            int lastScore = Int32.MaxValue;
            slalomResults.Sort((PlayerResult emp1, PlayerResult emp2) =>
            {
                int disqualified = emp1.Disqualified.CompareTo(emp2.Disqualified);
                if (disqualified == 0)
                {
                    // Slalom rows are ordered by time, shortest first, but the ranks below change
                    // only when Points differ from the row above.
                    return emp1.Time.CompareTo(emp2.Time);
                }
                return disqualified;
            });
            for (int i = 0; i < slalomResults.Count; i++)
            {
                ScoreboardItem instance = Instantiate(_timeItemPrefab, _slalomScoreboard);
                instance.transform.localScale = Vector3.one;
                instance.transform.SetParent(_slalomScoreboard);
                instance.Initialize(slalomResults[i]);
                instance.ShowPoints(!_isCampaign);
                int score = slalomResults[i].Points;
                if (score != lastScore)
                {
                    rank = i + 1;
                }
                instance.SetRank(rank, score);
                lastScore = score;
            }
        }
        else
        {
            _slalomScoreboard.GetComponentInParent<IScoreDisplay>().gameObject.SetActive(false);
        }

        // Manoeuvrability, currently circuit
        MapData manoeuvrabilityCourse = _mapDataList.Find(md => md.Type == CourseType.Circuit);
        string manoeuvrabilitySceneName = manoeuvrabilityCourse == null ? "" : manoeuvrabilityCourse.SceneNames[0];
        if (ResultTracker.Instance.GetResults().TryGetValue(manoeuvrabilitySceneName, out var manoeuvrabilityResults))
        {
            int rank = 1;
            int lastScore = Int32.MaxValue;
            manoeuvrabilityResults.Sort((PlayerResult emp1, PlayerResult emp2) =>
            {
                int disqualified = emp1.Disqualified.CompareTo(emp2.Disqualified);
                if (disqualified == 0)
                {
                    // The circuit board uses the same scheme as slalom: rows are ordered by time
                    // and ranked by points.
                    return emp1.Time.CompareTo(emp2.Time);
                }
                return disqualified;
            });
            for (int i = 0; i < manoeuvrabilityResults.Count; i++)
            {
                ScoreboardItem instance = Instantiate(_timeItemPrefab, _manoeuvrabilityScoreboard);
                instance.transform.localScale = Vector3.one;
                instance.transform.SetParent(_manoeuvrabilityScoreboard);
                instance.Initialize(manoeuvrabilityResults[i]);
                instance.ShowPoints(!_isCampaign);
                int score = manoeuvrabilityResults[i].Points;
                if (score != lastScore)
                {
                    rank = i + 1;
                }
                instance.SetRank(rank, score);
                lastScore = score;
            }
        }
        else
        {
            _manoeuvrabilityScoreboard.GetComponentInParent<IScoreDisplay>().gameObject.SetActive(false);
        }

        MapData championshipCourse = _mapDataList.Find(md => md.Type == CourseType.Championship);
        // Championship results use the course's second scene name with a stage suffix of 8, 4, 2
        // or 1; the board appears only when the pre-round and at least one such stage have
        // results.
        string sceneName = championshipCourse == null ? "" : championshipCourse.SceneNames[1];
        if (ResultTracker.Instance.GetResults().ContainsKey("ChampionshipPreRound") && (ResultTracker.Instance.GetResults().ContainsKey(sceneName + "8") ||
            ResultTracker.Instance.GetResults().ContainsKey(sceneName + "4") || ResultTracker.Instance.GetResults().ContainsKey(sceneName + "2") ||
            ResultTracker.Instance.GetResults().ContainsKey(sceneName + "1")))
        {
            _championshipScoreboard.gameObject.SetActive(true);
            _championshipScoreboard.FillRegisterdResults(sceneName);
            _championshipScoreboard.FillWinner(sceneName);
        }
        else
        {
            _championshipScoreboard.gameObject.SetActive(false);
        }

        // Runs after every board has been filled or hidden, so the scroller sees the final
        // content.
        _scoreboardScroller.InitializeContent();
    }

    public void ShowScoreboard()
    {
        _scoreboardHolder.interactable = true;
        _scoreboardHolder.blocksRaycasts = true;
        LeanTween.alphaCanvas(_scoreboardHolder, 1f, 1f);
        LeanTween.alphaCanvas(_podiums, 0f, 1f).setOnComplete(() => _podiums.gameObject.SetActive(false));
    }
}
