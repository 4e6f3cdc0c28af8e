/*
 * Shows end-of-race results as a ranked list of rows created under a layout. Each AddPlayerResult
 * call adds a row, re-sorts all rows, reassigns ranks, points and places, registers the result
 * with ResultTracker, then checks whether the board is complete. When it is, the board raises the
 * all-ready event with user IDs in display order, shows itself and runs a countdown that ends in
 * GameManager.Instance.OnAllPlayersFinished. Show and Hide fade the canvas group and swap
 * visibility with the side panels, and _isVisible turns repeated calls into no-ops.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

public class Scoreboard : IScoreDisplay
{
    #region Variables

    [SerializeField]
    private Transform _layout = default;

    [SerializeField]
    private ScoreboardItem _itemPrefab = default;

    [SerializeField]
    private Canvas _canvas = default;

    [SerializeField]
    private CanvasGroup _canvasGroup = default;

    [SerializeField]
    private GameObject _skipCountdownButton = default;

    [SerializeField]
    private TMPro.TMP_Text _countdownText = default;

    [SerializeField]
    private UnityEngine.UI.Image _countdownImage = default;

    [SerializeField]
    private GameObject _countdownPanel = default;

    [SerializeField]
    [Tooltip("Time between the last boat arriving and the next level/race starting.")]
    private float _timeBeforeNextLevel = 15.0f;

    [SerializeField]
    private GameObject _timeHeader = default;
    [SerializeField]
    private TMPro.TMP_Text _timeText = default;
    [SerializeField]
    private TMPro.TMP_Text _speedText = default;
    [SerializeField]
    private GameObject _pointHeader = default;

    [SerializeField]
    private Course.ResultType _resultType = default;

    [SerializeField]
    private HideableSidePanel[] _hideOnShow;

    [SerializeField]
    private bool _startHidden = true;

    /// <summary>
    /// Seconds left in the countdown; WaitBeforeNextLevel lowers it each frame and SkipCountdown
    /// sets it to zero.
    /// </summary>
    private float _counter = 0;
    /// <summary>
    /// Set once every starting player has a row, so a later Show offers the skip button to the
    /// master client.
    /// </summary>
    private bool _isFull = false;
    private bool _showTime = true;
    private bool _showPoints = true;
    /// <summary>
    /// Starts true so that the Hide(0) in Start is not swallowed by the visibility guard.
    /// </summary>
    private bool _isVisible = true;

    private List<ScoreboardItem> _scoreboardItems;

    public UnityEvent<List<string>> OnAllReadyEvent;

    #endregion

    void Awake()
    {
        _scoreboardItems = new List<ScoreboardItem>();

        // In a room in campaign mode the point header is hidden before the header states are read
        // below, so rows hide their points too.
        if (PhotonNetwork.InRoom && RoomPropertiesUtility.IsCampaignMode())
        {
            _pointHeader.SetActive(false);
        }

        // Rows copy these header states, so a column shows on rows exactly when its header is
        // active.
        _showTime = _timeHeader.activeSelf;
        _showPoints = _pointHeader.activeSelf;
    }

    void Start()
    {
        if (_startHidden)
            Hide(0.0f);

        if (GameManager.Instance != null)
        {
            // A present GameManager overrides the serialized result type, which then decides
            // whether the time or the speed text is shown.
            _resultType = GameManager.ResultType;
        }

        _countdownPanel.SetActive(false);

        _timeText.gameObject.SetActive((_resultType == Course.ResultType.TIME));
        _speedText.gameObject.SetActive((_resultType == Course.ResultType.MAX_SPEED));

        _counter = _timeBeforeNextLevel;
    }

    public override void AddPlayerResult(IPlayer player, PlayerResult result)
    {       
        ScoreboardItem entry = Instantiate(_itemPrefab, _layout);
        _scoreboardItems.Add(entry);
        entry.Initialize(result);
        entry.ShowTime(_showTime);
        entry.ShowPoints(_showPoints);

        if(result.Type == Course.ResultType.MAX_SPEED)
        {
            // Speed results: disqualified rows sink to the bottom, the rest run from highest to
            // lowest MaxSpeed.
            _scoreboardItems.Sort((ScoreboardItem emp1, ScoreboardItem emp2) =>
            {
                if (emp1.Disqualified)
                    return emp2.Disqualified ? 0 : 1;
                else if (emp2.Disqualified)
                    return -1;
                else
                    return -emp1.MaxSpeed.CompareTo(emp2.MaxSpeed);
            });
        }
        else
        {
            // Any other type puts disqualified rows last and sorts the rest by ascending Time.
            _scoreboardItems.Sort((ScoreboardItem emp1, ScoreboardItem emp2) =>
            {
                if(emp1.Disqualified)
                    return emp2.Disqualified ? 0 : 1;
                else if(emp2.Disqualified)
                    return -1;
                else
                    return emp1.Time.CompareTo(emp2.Time);
            });
        }
        
        // Tied values share a rank and the next distinct value skips ahead: times 10, 10, 12 give
        // ranks 1, 1, 3. The tie test uses the type of the result just added.
        int rank = 1;
        for (int i = 0; i < _scoreboardItems.Count; i++)
        {

            if (i == 0 
                || ((result.Type == Course.ResultType.MAX_SPEED && _scoreboardItems[i].MaxSpeed != _scoreboardItems[i-1].MaxSpeed)
                || (result.Type == Course.ResultType.TIME && _scoreboardItems[i].Time != _scoreboardItems[i-1].Time)))
            {
                rank = i + 1;
            }

            _scoreboardItems[i].transform.SetSiblingIndex(i);
            // Points are looked up by rank; SetRank replaces them with rank -1 and 0 points for
            // disqualified rows.
            _scoreboardItems[i].SetRank(rank, ResultTracker.Instance.PointTable.GetPoint(rank));
            // Place is the zero-based list index, so it stays unique where ranks tie.
            _scoreboardItems[i].Result.Place = i;
        }

        // Registered after the ranking loop, so the result already carries the rank and points
        // SetRank wrote onto it.
        ResultTracker.Instance.RegisterResult(GameManager.CourseName, result);

        CheckItemCount();
    }

    public override void Show(float fadeTime = 1)
    {
        if (_isVisible)
            return;

        _canvas.enabled = true;
        LeanTween.alphaCanvas(_canvasGroup, 1f, fadeTime);
        _canvasGroup.interactable = true;
        _canvasGroup.blocksRaycasts = true;

        _countdownPanel.SetActive(false);
        _countdownText.text = "";

        // The skip button only appears once the board is complete and the local player is master
        // client.
        _skipCountdownButton.SetActive(_isFull && PhotonNetwork.LocalPlayer.IsMasterClient);

        foreach (HideableSidePanel hideableSidePanel in _hideOnShow)
        {
            hideableSidePanel.Hide();
        }

        _isVisible = true;
    }

    public override void Hide(float fadeTime = 1)
    {
        if (!_isVisible)
            return;

        // Input is cut off at once, but the canvas is only disabled when the fade finishes.
        LeanTween.alphaCanvas(_canvasGroup, 0f, fadeTime).setOnComplete(() => _canvas.enabled = false);
        _canvasGroup.interactable = false;
        _canvasGroup.blocksRaycasts = false;

        foreach(HideableSidePanel hideableSidePanel in _hideOnShow)
        {
            hideableSidePanel.Show();
        }

        _isVisible = false;
    }

    public override void Toggle(float fadeTime = 1)
    {
        if(_isVisible)
        {
            Hide(fadeTime);
        }
        else
        {
            Show(fadeTime);
        }
    }

    public override void CheckItemCount()
    {
        // The board completes only when the row count equals the starting player count; until
        // then, an offline master client whose players have all finished hands the rest to the
        // course's HandleRemainingBots.
        if (_scoreboardItems.Count == GameManager.StartingPlayerCount)
        {
            List<string> playerOrder = new List<string>();

            for (int i = 0; i < _scoreboardItems.Count; i++)
            {
                playerOrder.Add(_scoreboardItems[i].UserID);
            }

            OnAllReadyEvent?.Invoke(playerOrder);

            Show();
            _isFull = true;
            StartCoroutine(WaitBeforeNextLevel());
        }
        else
        {
            if (PhotonNetwork.IsMasterClient && PhotonNetwork.OfflineMode 
                && PlayerUtility.AreAllPlayersFinished(GameManager.CourseName))
            {
                Course.Instance.HandleRemainingBots();
            }
        }
    }

    public void SkipCountdown()
    {
        _counter = 0f;
    }

    IEnumerator WaitBeforeNextLevel()
    {
        if(PhotonNetwork.IsMasterClient)
        {
            _skipCountdownButton.SetActive(true);
        }
        
        _counter = _timeBeforeNextLevel;
        // Runs while the counter is not negative, so after SkipCountdown sets zero, one more frame
        // draws "0" before finishing.
        while (_counter >= 0)
        {
            _countdownPanel.SetActive(true);
            // With 15 seconds configured and 9.3 left, the fill is 0.62 and the text reads 10.
            _countdownImage.fillAmount = _counter / _timeBeforeNextLevel;
            _countdownText.text = Mathf.CeilToInt(_counter).ToString();
            _counter -= Time.deltaTime;
            yield return 0;
        }        
        GameManager.Instance.OnAllPlayersFinished();        
    }

    public override void AddAllPlayersReadyListener(UnityAction<List<string>> listener)
    {
        OnAllReadyEvent.AddListener(listener);
    }
}
