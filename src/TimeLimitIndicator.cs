/*
 * Shows the current course's time limit once at start, as minutes, seconds and hundredths. A
 * negative limit shows "No time limit" instead.
 */
using UnityEngine;
using TMPro;

public class TimeLimitIndicator : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _timeDisplay;

    void Start()
    {
        if (Course.Instance != null)
        {
            float timeLimit = Course.Instance.GetTimeLimit();
            DisplayTime(timeLimit);
        }
    }

    private void DisplayTime(float timeLimit)
    {
        if (timeLimit < 0)
        {
            _timeDisplay.text = "No time limit";
            return;
        }

        string minutes = Mathf.Floor(timeLimit /60).ToString("00");
        string seconds = Mathf.Floor(timeLimit % 60).ToString("00");
        // 95.5 gives "01:35:50".
        string decimals = (Mathf.Floor(timeLimit * 100) % 100).ToString("00");

        _timeDisplay.text = minutes + ":" + seconds + ":" + decimals;
    }
}
