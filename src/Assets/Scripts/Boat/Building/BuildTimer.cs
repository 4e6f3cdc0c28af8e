/*
 * Counts down from a given number of seconds once per frame, showing mm:ss text and an optional
 * fill bar. It raises timeUpEvent when the time reaches zero.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BuildTimer : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _textField;
    [SerializeField]
    private Image _fillImage;

    float _startTime;
    float _remainingTimeInSeconds;

    public UnityEvent timeUpEvent;

    public void StartCountdown(float startTime)
    {
        _startTime = startTime;
        _remainingTimeInSeconds = startTime;

        StartCoroutine(CountDown());
    }

    IEnumerator CountDown()
    {
        while (_remainingTimeInSeconds > 0)
        {
            // Example: 125.4 s remaining shows minutes 02 and seconds 05, so the text reads
            // "02:05".
            string m = Mathf.FloorToInt(_remainingTimeInSeconds / 60).ToString("00");
            string s = Mathf.FloorToInt(_remainingTimeInSeconds % 60).ToString("00");
            _textField.text = (m + ":" + s);
            // Time is subtracted after the text is drawn, so the last frame may go below zero
            // without that value being displayed.
            _remainingTimeInSeconds -= Time.deltaTime;

            if (_fillImage != null)
            {
                // The ratio falls from 1 toward 0 and may end slightly negative. A startTime of 0
                // never enters the loop, so the event fires right away.
                _fillImage.fillAmount = _remainingTimeInSeconds / _startTime;
            }

            yield return 0;
        }

        timeUpEvent.Invoke();
    }
}
