using System;
using UnityEngine;
using TMPro;
using System.Collections;
using Photon.Pun;

/// <summary>
/// Runs a race start sequence and timer synchronized to Photon server time. StartCounting stores
/// the reference time and offset, then starts a coroutine. The coroutine shows an optional
/// "Prepare" phase, a countdown and the start message, calls RaceStarter.StartRace, then counts up
/// until StopCounting or the timeout. CustomUpdate refreshes the minutes, seconds and hundredths
/// displays only once the counter is non-negative.
/// </summary>
public class Stopwatch : MonoBehaviour, ICustomUpdate
{
    [SerializeField]
    private TMP_Text _minutesDisplay;
    [SerializeField]
    private TMP_Text _secondsDisplay;
    [SerializeField]
    private TMP_Text _decimalsDisplay;
    [SerializeField]
    private HideableSidePanel _penaltyPanel;
    [SerializeField]
    private TMP_Text _penaltyDisplay;
    [SerializeField]
    private TMP_Text _countdownDisplay;
    [SerializeField]
    private string _startMessage = "GO!";
    [SerializeField]
    private double _countdownFrom = 5;
    /// <summary>
    /// Seconds relative to the race start: negative during the prepare and countdown phases,
    /// positive afterwards.
    /// </summary>
    private double _counter;
    private bool _isCounting;
    /// <summary>
    /// A value of zero or less disables the timeout check.
    /// </summary>
    private double _timeout;

    private event Action TimeoutEvent;

    private double _referenceServerTime;
    private double _timeOffset;

    // Start is called before the first frame update
    void Start()
    {
        _penaltyDisplay.text = "";
    }

    /// <summary>
    /// Updates the timer.
    /// </summary>
    public void CustomUpdate(float deltaTime)
    {
        if (_isCounting && _counter >= 0)
        {
            DisplayTime();
        }
    }

    public void SetTimeout(double timeout)
    {
        _timeout = timeout;
    }

    public void RegisterTimeoutListener(Action timeoutListener)
    {
        TimeoutEvent += timeoutListener;
    }

    /// <summary>
    /// Starts the timer counting.
    /// </summary>
    public void StartCounting(double referenceTime, double timeOffset)
    {
        _referenceServerTime = referenceTime;
        _timeOffset = timeOffset;
        StartCoroutine(StartWithCountdown());
    }

    /// <summary>
    /// Stops the timer counting and returns the time.
    /// </summary>
    public double StopCounting()
    {
        // The coroutine sees the cleared flag on its next frame and leaves its loop. The value
        // returned is the counter at this call.
        _isCounting = false;
        return _counter;
    }

    /// <summary>
    /// The coroutine that runs the timer before starting.
    /// </summary>
    /// <returns>This coroutine's progression.</returns>
    public IEnumerator StartWithCountdown()
    {
        // For example, now 110, reference 100, offset 8 and countdown 5 give a counter of -3,
        // already inside the countdown.
        _counter = PhotonNetwork.Time - _referenceServerTime - _timeOffset - _countdownFrom;
        _countdownDisplay.transform.parent.gameObject.SetActive(true);
        // "Prepare" shows only when the offset is longer than the loading fade plus the countdown.
        if (_timeOffset > LoadingScreen.Instance.FadeTime + _countdownFrom)
        {
            _countdownDisplay.text = "Prepare";
        }
        else
        {
            _countdownDisplay.text = "";
        }
        // Displays "Prepare" before the countdown
        _isCounting = true;
        // The prepare phase lasts while the counter is at or below -_countdownFrom, that is, until
        // reference time plus offset.
        while (_isCounting && _counter <= -_countdownFrom)
        {
            // Advanced by frame time, not recomputed from server time; AdjustCounter resyncs it.
            _counter += Time.deltaTime;
            yield return 0;
        }

        // Displays 5-4-3-2-1 countdown
        while (_isCounting && _counter < 0)
        {
            // Shows the remaining whole seconds rounded up: -3.4 gives 4 and -0.2 gives 1, so a 5
            // s countdown shows 5 down to 1.
            string newText = Math.Floor(-_counter + 1).ToString();
            if (_countdownDisplay.text != newText)
            {
                _countdownDisplay.text = newText;
            }

            _counter += Time.deltaTime;
            yield return 0;
        }

        // Displays "GO!" when counter passes 0.
        _countdownDisplay.text = _startMessage;
        // After one second, the start message clears and its parent panel hides.
        LeanTween.delayedCall(1, () => {
            _countdownDisplay.text = "";
            _countdownDisplay.transform.parent.gameObject.SetActive(false);
            });
        GameManager.Instance.GetComponent<RaceStarter>().StartRace();

        // The actual counting-up timer
        while (_isCounting)
        {
            // Reaching the timeout clamps the result to exactly the limit and fires the listeners
            // once before stopping.
            if (_timeout > 0 && _timeout <= _counter)
            {
                _counter = _timeout;
                TimeoutEvent?.Invoke();
                _isCounting = false;
                break;
            }
            _counter += Time.deltaTime;
            yield return 0;
        }

        Debug.Log("Stopwatch: Counter stopped");
    }

    public void AdjustCounter()
    {
        // Recomputes the counter from server time with the coroutine's start formula, dropping
        // drift that built up from frame times.
        _counter = PhotonNetwork.Time - _referenceServerTime - _timeOffset - _countdownFrom;
    }

    public void SetPenalty(double amount)
    {
        // Zero hides the panel. Any other value, negative included, shows "+{amount}s".
        if (amount == 0)
        {
            _penaltyPanel.Hide();
            return;
        }

        _penaltyPanel.Show();
        _penaltyDisplay.text = $"+{amount}s";
    }

    /// <summary>
    /// Returns the current counter time.
    /// </summary>
    /// <returns></returns>
    public double GetTime()
    {
        return _counter;
    }

    /// <summary>
    /// Displays the current counter time using the timer ui.
    /// </summary>
    private void DisplayTime()
    {
        string minutes = Math.Floor(_counter / 60).ToString("00");
        string seconds = Math.Floor(_counter % 60).ToString("00");
        // 125.678 s gives "02", "05" and "67".
        string decimals = (Math.Floor(_counter * 100) % 100).ToString("00");

        _minutesDisplay.text = minutes;
        _secondsDisplay.text = seconds;
        _decimalsDisplay.text = decimals;
    }
}
