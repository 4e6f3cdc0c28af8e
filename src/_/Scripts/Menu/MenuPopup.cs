using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using Photon.Pun;


/// <summary>
/// Singleton for handling menu popups. We use a single instance for simplicity.
/// To use it simply call <see cref="Show(string, string, string, Action, string, Action, GameObject)" /> method of the instance.
/// </summary>
public class MenuPopup : MonoBehaviour
{
    /// <summary>
    /// Instance is set in Awake, so it stays null until a popup object has awakened, and a later
    /// awake replaces it.
    /// </summary>
    public static MenuPopup Instance { get; private set; }

    [SerializeField] private GameObject _popupScreen;
    [SerializeField] private Button _yesButton;
    [SerializeField] private TMP_Text _yesButtonLabel;
    [SerializeField] private Button _noButton;
    [SerializeField] private TMP_Text _noButtonLabel;
    [SerializeField] private TMP_Text _title;
    [SerializeField] private TMP_Text _message;
    [SerializeField] private string _defaultYesLabel = "Yes";
    [SerializeField] private string _defaultNoLabel = "No";

    private Action _yesAction;
    private Action _noAction;
    private GameObject _parentCaller;

    private void Awake()
    {
        Instance = this;
        _yesButton.onClick.AddListener(OnYesButtonPressed);
        _noButton.onClick.AddListener(OnNoButtonPressed);
    }

    public void Show(string title, string message, string yesButtonLabel, Action yesAction, string noButtonLabel = null, Action noAction = null,
        GameObject parentToHide = null)
    {
        _title.text = title;
        _message.text = message;
        // A null or empty label falls back to the default set in the inspector; the no-label check
        // below works the same way.
        _yesButtonLabel.text = string.IsNullOrEmpty(yesButtonLabel) ? _defaultYesLabel : yesButtonLabel;
        _noButtonLabel.text = string.IsNullOrEmpty(noButtonLabel) ? _defaultNoLabel : noButtonLabel;
        _yesAction = yesAction;
        _noAction = noAction;
        _parentCaller = parentToHide;

        // Unity's bool test on a GameObject is false for null or destroyed objects, so an absent
        // caller is skipped.
        if (_parentCaller)
        {
            _parentCaller.SetActive(false);
        }
        _popupScreen.SetActive(true);
    }

    public void Hide()
    {
        if (_parentCaller)
        {
            _parentCaller.SetActive(true);
        }
        _popupScreen.SetActive(false);
        _yesAction = null;
        _noAction = null;
        _parentCaller = null;
    }

    private void OnYesButtonPressed()
    {
        // The callback runs before Hide. Anything it opens through Show on this popup is closed
        // again right away by that Hide.
        _yesAction?.Invoke();
        Hide();
    }

    private void OnNoButtonPressed()
    {
        _noAction?.Invoke();
        Hide();
    }
}
