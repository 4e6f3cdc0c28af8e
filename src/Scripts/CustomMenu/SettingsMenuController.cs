/*
 * Shows two stored preferences in toggles and writes each toggle change back through
 * PlayerPrefsUtility. The delete button first asks for confirmation through MenuPopup, then wipes
 * all PlayerPrefs and reloads scene index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingsMenuController : MonoBehaviour
{
    [SerializeField]
    private Button _deleteDataButton;
    [SerializeField]
    private Toggle _showTutorial;
    [SerializeField]
    private Toggle _showGuideArrow;

    private void Start()
    {
        // Initial values are set before the listeners at 196 and 197 are added, so loading them
        // does not write the preferences back.
        _showTutorial.isOn = PlayerPrefsUtility.GetShowTutorial();
        _showGuideArrow.isOn = PlayerPrefsUtility.GetShowGuideArrow();

        _deleteDataButton?.onClick.AddListener(OnDeletApplicationDataPressed);
        _showTutorial.onValueChanged.AddListener(OnShowTutorialSet);
        _showGuideArrow.onValueChanged.AddListener(OnShowGuideArrowSet);
    }

    private void OnDeletApplicationDataPressed()
    {
        // DeleteApplicationData is handed to the popup as a callback, so deletion happens only if
        // the popup invokes it.
        MenuPopup.Instance.Show(
            "Warning",
            "Are you sure you want to permanently delete all application data saved to your device? You can not undo this action.",
            null,
            DeleteApplicationData
        );
    }

    private void DeleteApplicationData()
    {
        // DeleteAll removes every PlayerPrefs key, not just the ones this menu shows, and loading
        // scene 0 restarts from the first scene in the build list.
        PlayerPrefs.DeleteAll();
        Debug.Log("Application data has been reset. Reloading the game...");
        SceneManager.LoadScene(0);
    }

    private void OnShowTutorialSet(bool showTutorial)
    {
        PlayerPrefsUtility.SetShowTutorial(showTutorial);
    }

    private void OnShowGuideArrowSet(bool showGuideArrow)
    {
        PlayerPrefsUtility.SetShowGuideArrow(showGuideArrow);
    }
}
