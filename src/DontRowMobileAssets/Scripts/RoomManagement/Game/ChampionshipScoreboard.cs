/*
 * Bracket scoreboard for the championship rounds of 8, 4 and 2 racers plus the winner slot. At
 * start it draws earlier rounds from ResultTracker and places the current racers in this round's
 * column. As each racer finishes, AddPlayerResult settles the pair against the opponent's stored
 * result, strikes out the loser and moves the winner into the next round's column. When every
 * starting racer has a result, it shows itself and counts down, then either reloads the level or
 * calls OnAllPlayersFinished when one player remains.
 */
using Photon.Pun;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChampionshipScoreboard : IScoreDisplay
{
    [SerializeField]
    private float _timeBeforeNextLevel = 15f;
    [SerializeField]
    private GameObject _quaterFinalRoundPanel;
    [SerializeField]
    private GameObject _semiFinalRoundPanel;
    [SerializeField]
    private GameObject _finalRoundPanel;

    [SerializeField]
    private List<ChampionshipScoreboardItem> _quaterFinalRoundNames;
    [SerializeField]
    private List<ChampionshipScoreboardItem> _semiFinalRoundNames;
    [SerializeField]
    private List<ChampionshipScoreboardItem> _finalRoundNames;
    [SerializeField]
    private ChampionshipScoreboardItem _winnerName;

    [SerializeField]
    private bool _autoHide = true;
    [SerializeField]
    private Canvas _canvas;
    [SerializeField]
    private CanvasGroup _canvasGroup;
    [SerializeField]
    private bool _autoFillState = true;

    [SerializeField]
    private GameObject _skipCountdownButton;

    [SerializeField]
    private TMP_Text _countdownText;
    [SerializeField]
    private Image _countdownImage;
    [SerializeField]
    private GameObject _countdownPanel;

    [SerializeField]
    private HideableSidePanel[] _hideOnShow;

    /// <summary>
    /// Invoked with null once all results are in; listeners join through
    /// AddAllPlayersReadyListener.
    /// </summary>
    public UnityEvent<List<string>> OnAllReadyEvent;

    /// <summary>
    /// Starts true so that the automatic Hide(0) in Start is not skipped by Hide's guard.
    /// </summary>
    private bool _isVisible = true;
    /// <summary>
    /// Results added this round, compared against StartingPlayerCount.
    /// </summary>
    private int _resultCount;
    /// <summary>
    /// Seconds left in the countdown; SkipCountdown sets it to zero.
    /// </summary>
    private float _counter;

    /// <summary>
    /// Same pairing as the course: place p meets place n-1-p.
    /// </summary>
    private readonly Dictionary<int, List<int>> _pairTable = new();

    /// <summary>
    /// Set once all results are in; used to decide whether the skip button is shown.
    /// </summary>
    private bool _isFull;

    void Awake()
    {
        _pairTable.Add(2, new() { 1, 0 });
        _pairTable.Add(4, new() { 3, 2, 1, 0 });
        _pairTable.Add(8, new() { 7, 6, 5, 4, 3, 2, 1, 0 });
    }

    void Start()
    {
        if (_autoHide)
        {
            // Zero fade time snaps the board out before results are filled.
            Hide(0);
        }
        if (_autoFillState)
        {
            FillAllResults();
        }

        _counter = _timeBeforeNextLevel;
    }

    /// <summary>
    /// Rank is the 1-based place. A result that already carries a disqualification is registered as
    /// a loss with no pair check.
    /// </summary>
    public override void AddPlayerResult(IPlayer player, PlayerResult result)
    {
        result.Place = player.GetPlace();
        result.Rank = player.GetPlace() + 1;
        _resultCount++;

        if (!result.Disqualified && GameManager.DesiredPlayerCount > 1)
        {
            // The opponent's result is stored under the course name followed by the round size,
            // e.g. course X with 8 racers gives "X8".
            var pairPlace = _pairTable[GameManager.DesiredPlayerCount][result.Place];
            var pairResult = ResultTracker.Instance.GetChampionshipResult(GameManager.CourseName + GameManager.DesiredPlayerCount, pairPlace);
            // If the pair's result already exists
            if (pairResult != null && !pairResult.Disqualified)
            {
                // On equal times the higher place number loses: if places 1 and 6 tie, place 6 is
                // disqualified and place 1 goes on.
                if (result.Time == pairResult.Time)
                {
                    bool firstPlaceWon = result.Place > pairResult.Place;
                    result.Disqualified = firstPlaceWon;
                    pairResult.Disqualified = !firstPlaceWon;
                }
                else
                {
                    // Otherwise the slower time loses: 41.2 s against 39.8 s disqualifies the 41.2
                    // s racer.
                    bool firstPlaceWon = result.Time > pairResult.Time;
                    result.Disqualified = firstPlaceWon;
                    pairResult.Disqualified = !firstPlaceWon;
                }
                // The opponent is redrawn because its disqualified flag may have just changed.
                AddResultToScoreboard(pairResult);
            }
        }

        // The result is registered after the pair check, so it carries its settled flag.
        ResultTracker.Instance.RegisterResult(GameManager.CourseName + GameManager.DesiredPlayerCount, result);
        AddResultToScoreboard(result);
        Debug.Log($"{nameof(ChampionshipScoreboard)}/AddPlayerResult: Player \"{player.NickName}\" has finished. " +
            $"place: {result.Place}, rank: {result.Rank} " +
            $"is disqualified: {result.Disqualified}");

        CheckItemCount();
    }

    /// <summary>
    /// Does nothing when already visible. Fades in over fadeTime, clears the countdown, shows the
    /// skip button only to the master client once full, and hides the side panels in _hideOnShow.
    /// </summary>
    public override void Show(float fadeTime = 1f)
    {
        if (_isVisible)
        {
            return;
        }

        _canvas.enabled = true;
        LeanTween.alphaCanvas(_canvasGroup, 1f, fadeTime);
        _canvasGroup.interactable = true;
        _canvasGroup.blocksRaycasts = true;
        _countdownPanel.SetActive(false);
        _countdownText.text = "";

        _skipCountdownButton.SetActive(_isFull && PhotonNetwork.LocalPlayer.IsMasterClient);

        foreach (var sidePanel in _hideOnShow)
        {
            sidePanel.Hide();
        }
        _isVisible = true;
    }

    public override void Hide(float fadeTime = 1f)
    {
        if (!_isVisible)
        {
            return;
        }

        // The canvas is disabled only when the fade completes, so the fade-out stays visible; the
        // side panels come back at once.
        LeanTween.alphaCanvas(_canvasGroup, 0f, fadeTime).setOnComplete(() => _canvas.enabled = false);
        _canvasGroup.interactable = false;
        _canvasGroup.blocksRaycasts = false;
        foreach (var sidePanel in _hideOnShow)
        {
            sidePanel.Show();
        }

        _isVisible = false;
    }

    public override void Toggle(float fadeTime = 1f)
    {
        if (_isVisible)
        {
            Hide(fadeTime);
        }
        else
        {
            Show(fadeTime);
        }
    }

    /// <summary>
    /// When the result count reaches StartingPlayerCount, results are committed, listeners are
    /// notified, the board is shown and the countdown starts. Otherwise, on an offline master
    /// client, once PlayerUtility reports all players finished under this round's key, the course's
    /// HandleRemainingBots runs.
    /// </summary>
    public override void CheckItemCount()
    {
        if (_resultCount == GameManager.StartingPlayerCount)
        {
            ResultTracker.Instance.SetChampionshipResults();
            OnAllReadyEvent?.Invoke(null);
            Show();
            _isFull = true;
            StartCoroutine(WaitBeforeNextLevel());
            return;
        }

        if (PhotonNetwork.IsMasterClient && PhotonNetwork.OfflineMode)
        {
            if (PlayerUtility.AreAllPlayersFinished(GameManager.CourseName + GameManager.DesiredPlayerCount))
            {
                Course.Instance.HandleRemainingBots();
            }
        }
    }

    /// <summary>
    /// A loser is struck through in its own slot of the current round's column, indexed by place. A
    /// winner's name goes into the next round's slot from ResultTracker's mapping, or into the
    /// winner slot after the final; a lone racer also goes straight to the winner slot.
    /// </summary>
    private void AddResultToScoreboard(PlayerResult result)
    {
        var desiredPlayerCount = GameManager.DesiredPlayerCount;
        var player = result.GetPlayerData();
        if (result.Disqualified)
        {
            switch (desiredPlayerCount)
            {
                case 4:
                    _semiFinalRoundNames[player.GetPlace()].SetResult(result, result.Disqualified);
                    return;
                case 2:
                    _finalRoundNames[player.GetPlace()].SetResult(result, result.Disqualified);
                    return;
                case 8:
                    _quaterFinalRoundNames[player.GetPlace()].SetResult(result, result.Disqualified);
                    return;
                default:
                    break;
            }
            return;
        }

        switch (desiredPlayerCount)
        {
            case 1:
            case 2:
                _winnerName.SetPlayerName(player);
                break;
            case 4:
                _finalRoundNames[ResultTracker.GetNextRoundPlaceSemiFinal(player.GetPlace())].SetPlayerName(player);
                break;
            case 8:
                _semiFinalRoundNames[ResultTracker.GetNextRoundPlaceQuaterFinal(player.GetPlace())].SetPlayerName(player);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Counts down once per frame from _timeBeforeNextLevel. With 15 s and 14.2 s left, the text
    /// reads 15 and the fill is 14.2/15 ≈ 0.95. The loop ends when the counter drops below zero;
    /// after SkipCountdown it runs one more frame at 0.
    /// </summary>
    private IEnumerator WaitBeforeNextLevel()
    {
        if (PhotonNetwork.IsMasterClient)
        {
            _skipCountdownButton.SetActive(true);
        }

        _counter = _timeBeforeNextLevel;
        while (_counter >= 0)
        {
            _countdownPanel.SetActive(true);
            _countdownText.text = Mathf.CeilToInt(_counter).ToString();
            _countdownImage.fillAmount = _counter / _timeBeforeNextLevel;
            _counter -= Time.deltaTime;
            yield return 0;
        }

        // With more than one player the level reloads; otherwise the game manager's finish
        // handling runs.
        if (GameManager.GetPlayerCount() > 1)
        {
            GameManager.Instance.ReloadLevel();
        }
        else
        {
            GameManager.Instance.OnAllPlayersFinished();
        }
    }

    /// <summary>
    /// Uses the last course in the room's list as the key base and draws all stored rounds. It then
    /// opens this round's panel and every later one, and writes each real player into this round's
    /// column at their place. With a single racer, only the first player is written, into the
    /// winner slot.
    /// </summary>
    private void FillAllResults()
    {
        var courses = RoomPropertiesUtility.GetCourses();
        var courseName = courses[^1];
        FillRegisterdResults(courseName);

        switch (GameManager.DesiredPlayerCount)
        {
            case 8:
                _quaterFinalRoundPanel.SetActive(true);
                _semiFinalRoundPanel.SetActive(true);
                _finalRoundPanel.SetActive(true);
                foreach (var player in PlayerUtility.GetPlayers())
                {
                    if (!player.IsPlayer())
                    {
                        continue;
                    }
                    Debug.Log($"{nameof(ChampionshipScoreboard)}/Start: Registering player for quater finale {player.NickName} ({player.UserID}) at place: {player.GetPlace()}");
                    _quaterFinalRoundNames[player.GetPlace()].SetPlayerName(player);
                }
                break;
            case 4:
                _semiFinalRoundPanel.SetActive(true);
                _finalRoundPanel.SetActive(true);
                foreach (var player in PlayerUtility.GetPlayers())
                {
                    if (!player.IsPlayer())
                    {
                        continue;
                    }
                    Debug.Log($"{nameof(ChampionshipScoreboard)}/Start: Registering player for semi finale {player.NickName} ({player.UserID}) at place: {player.GetPlace()}");
                    _semiFinalRoundNames[player.GetPlace()].SetPlayerName(player);
                }
                break;
            case 2:
                _finalRoundPanel.SetActive(true);
                foreach (var player in PlayerUtility.GetPlayers())
                {
                    if (!player.IsPlayer())
                    {
                        continue;
                    }
                    Debug.Log($"{nameof(ChampionshipScoreboard)}/Start: Registering player for finale {player.NickName} ({player.UserID}) at place: {player.GetPlace()}");
                    _finalRoundNames[player.GetPlace()].SetPlayerName(player);
                }
                break;
            case 1:
                foreach (var player in PlayerUtility.GetPlayers())
                {
                    if (!player.IsPlayer())
                    {
                        continue;
                    }
                    Debug.Log($"{nameof(ChampionshipScoreboard)}/Start: Registering player for single player race {player.NickName} ({player.UserID}) at place: {player.GetPlace()}");
                    _winnerName.SetPlayerName(player);
                    break;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Keys are courseName followed by the round size (1, 2, 4 or 8). Each stored round is sorted
    /// by place in place and written into its column. A round that is found turns on its own panel
    /// and every later one, while a missing round hides its own panel. Checks run from the final
    /// back to the quarter-final, so earlier rounds can re-enable panels that later rounds hid.
    /// </summary>
    public void FillRegisterdResults(string courseName)
    {
        if (ResultTracker.Instance.GetResults().TryGetValue(courseName + 1, out var winnerResult))
        {
            // The single-racer round's result sits at index 0.
            _winnerName.SetResult(winnerResult[0], winnerResult[0].Disqualified);
        }

        if (ResultTracker.Instance.GetResults().TryGetValue(courseName + 2, out var finalRaceResults))
        {
            _finalRoundPanel.SetActive(true);
            finalRaceResults.Sort((emp1, emp2) => emp1.Place.CompareTo(emp2.Place));
            foreach (var result in finalRaceResults)
            {
                _finalRoundNames[result.Place].SetResult(result, result.Disqualified);
            }
        }
        else
        {
            _finalRoundPanel.SetActive(false);
        }

        if (ResultTracker.Instance.GetResults().TryGetValue(courseName + 4, out var semiFinalRaceResults))
        {
            _semiFinalRoundPanel.SetActive(true);
            _finalRoundPanel.SetActive(true);
            semiFinalRaceResults.Sort((emp1, emp2) => emp1.Place.CompareTo(emp2.Place));
            foreach (var result in semiFinalRaceResults)
            {
                _semiFinalRoundNames[result.Place].SetResult(result, result.Disqualified);
            }
        }
        else
        {
            _semiFinalRoundPanel.SetActive(false);
        }

        if (ResultTracker.Instance.GetResults().TryGetValue(courseName + 8, out var quaterFinalRaceResults))
        {
            _quaterFinalRoundPanel.SetActive(true);
            _semiFinalRoundPanel.SetActive(true);
            _finalRoundPanel.SetActive(true);
            quaterFinalRaceResults.Sort((emp1, emp2) => emp1.Place.CompareTo(emp2.Place));
            foreach (var result in quaterFinalRaceResults)
            {
                _quaterFinalRoundNames[result.Place].SetResult(result, result.Disqualified);
            }
        }
        else
        {
            _quaterFinalRoundPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Shows only the newest advancement: the first non-disqualified result of the most advanced
    /// stored round (final, else semi-final, else quarter-final) is written into the slot it
    /// reached.
    /// </summary>
    public void FillWinner(string courseName)
    {
        if (ResultTracker.Instance.GetResults().TryGetValue(courseName + 2, out var finalRaceResults))
        {
            var winner = finalRaceResults.Find((res) => !res.Disqualified);
            _winnerName.SetResult(winner, false);
        }
        else if (ResultTracker.Instance.GetResults().TryGetValue(courseName + 4, out var semiFinalRaceResults))
        {
            var nextRoundPlayer = semiFinalRaceResults.Find((res) => !res.Disqualified);
            if (nextRoundPlayer != null)
            {
                _finalRoundNames[ResultTracker.GetNextRoundPlaceSemiFinal(nextRoundPlayer.Place)].SetResult(nextRoundPlayer, false);
            }
        }
        else if (ResultTracker.Instance.GetResults().TryGetValue(courseName + 8, out var quaterFinalRaceResults))
        {
            var nextRoundPlayer = quaterFinalRaceResults.Find((res) => !res.Disqualified);
            if (nextRoundPlayer != null)
            {
                _semiFinalRoundNames[ResultTracker.GetNextRoundPlaceQuaterFinal(nextRoundPlayer.Place)].SetResult(nextRoundPlayer, false);
            }
        }
    }

    public void SkipCountdown()
    {
        // Ends the countdown on the next frame.
        _counter = 0;
    }

    public override void AddAllPlayersReadyListener(UnityAction<List<string>> listener)
    {
        OnAllReadyEvent.AddListener(listener);
    }
}
