/*
 * Shows every active child HideableSidePanel for a fixed time, but only when the tutorial
 * preference is on and the current course has the chosen type. The popups appear after the loading
 * screen fades out, or at once if there is no loading screen. A LeanTween delayed call hides each
 * one again.
 */
using UnityEngine;

public class RaceTutorial : MonoBehaviour
{
    [SerializeField]
    private float _timeOnScreen = 4;
    [SerializeField]
    private CourseType _showIfType;

    private HideableSidePanel[] _popups;

    // Start is called before the first frame update
    void Start()
    {
        // Skip tutorial if PlayerPrefs say so
        bool showTutorial = PlayerPrefsUtility.GetShowTutorial();
        if (!showTutorial)
        {
            return;
        }

        // If no course found, or type is not the type of the tutorial
        if (Course.Instance == null || Course.Instance.GetCourseType() != _showIfType)
        {
            return;
        }

        _popups = GetComponentsInChildren<HideableSidePanel>();

        if (LoadingScreen.Instance != null)
        {
            // ShowPopups then runs when the fade-out event fires, not during Start.
            LoadingScreen.Instance.OnFadedOutEvent.AddListener(ShowPopups);
        }
        else
        {
            ShowPopups();
        }
    }
    private void ShowPopups()
    {
        if (_popups == null || _popups.Length == 0)
        {
            return;
        }

        foreach (HideableSidePanel popup in _popups)
        {
            // Panels deactivated since Start are skipped.
            if (popup != null && popup.isActiveAndEnabled)
            {
                ShowPopupForSetTime(popup);
            }
        }
    }

    private void ShowPopupForSetTime(HideableSidePanel popup)
    {
        popup.Show();
        // Each panel gets its own delayed hide, _timeOnScreen seconds after it is shown.
        LeanTween.delayedCall(_timeOnScreen, () => HidePopup(popup));
    }

    private void HidePopup(HideableSidePanel popup)
    {
        // Covers a popup that was destroyed during the delay.
        if (popup != null)
        {
            popup.Hide();
        }
    }
}
