/*
 * Runs the in-game pause menu. Awake loads the two saved settings into toggles, wires the buttons
 * and starts with the panel closed. Show opens the panel and hides the menu button, and Hide
 * reverses that. Restart and leave go through a MenuPopup confirmation that hides the menu window
 * while it is open; answering no calls Show again. Leaving is forwarded to whichever manager
 * instance exists.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;


public class PauseMenu : MonoBehaviour
{
    [SerializeField] private GameObject _menuPanel;
    [SerializeField] private GameObject _menuWindow;
    [SerializeField] private Button _menuButton;
    [SerializeField] private Toggle _showTutorial;
    [SerializeField] private Toggle _showGuideArrow;
    [SerializeField] private Button _continueButton;
    [SerializeField] private Button _restartButton;
    [SerializeField] private Button _leaveButton;
    [SerializeField] private bool _confirmLeave = true;

    private void Awake()
    {
        // Listeners for settings
        _showTutorial.isOn = PlayerPrefsUtility.GetShowTutorial();
        _showGuideArrow.isOn = PlayerPrefsUtility.GetShowGuideArrow();
        _showTutorial.onValueChanged.AddListener(OnShowTutorialSet);
        _showGuideArrow.onValueChanged.AddListener(OnShowGuideArrowSet);

        // Listeners for buttons
        _continueButton?.onClick.AddListener(OnContinueButtonPressed);
        _restartButton?.onClick.AddListener(OnRestartButtonPressed);
        _leaveButton?.onClick.AddListener(OnLeaveButtonPressed);
        _menuButton?.onClick.AddListener(Show);

        // The panel starts closed, and the window starts active so it shows as soon as the panel
        // opens.
        _menuPanel.SetActive(false);
        _menuWindow.SetActive(true);
    }

    private void OnContinueButtonPressed()
    {
        Hide();
    }

    private void OnRestartButtonPressed()
    {
        // Null labels give the default Yes and No. Passing _menuWindow hides the window during the
        // popup, and Hide restores it afterwards.
        MenuPopup.Instance.Show("Restart race", 
            "Are you sure you want to restart the race?", 
            null, OnRestart, null, Show, _menuWindow);
    }

    private void OnLeaveButtonPressed()
    {
        // When _confirmLeave is false, leaving happens at once with no popup.
        if (_confirmLeave)
        {
            MenuPopup.Instance.Show("Leave game", 
                "Are you sure you want to leave the game?", 
                null, OnLeaveGame, null, Show, _menuWindow);
        } else
        {
            OnLeaveGame();
        }        
    }

    private void OnShowTutorialSet(bool showTutorial)
    {
        PlayerPrefsUtility.SetShowTutorial(showTutorial);
        UpdateGameManager();
    }

    private void OnShowGuideArrowSet(bool showGuideArrow)
    {
        PlayerPrefsUtility.SetShowGuideArrow(showGuideArrow);
        UpdateGameManager();
    }

    public void Show()
    {
        _menuPanel.SetActive(true);
        _menuWindow.SetActive(true);
        _menuButton.gameObject.SetActive(false);

        // The restart button appears only in campaign mode, with a GameManager present and while
        // in a room.
        bool isCampaignMode = GameManager.Instance != null && PhotonNetwork.InRoom && GameManager.IsCampaignMode;
        _restartButton?.gameObject.SetActive(isCampaignMode);
    }

    private void Hide()
    {
        _menuPanel.SetActive(false);
        _menuButton.gameObject.SetActive(true);
    }

    private void OnRestart()
    {
        GameManager.Instance.ReloadLevel();
        Hide();
    }

    private void OnLeaveGame()
    {
        // LobbyManager and then GameManager are tried first, and each returns early. When neither
        // exists, every shop, building and campaign manager present is told to leave, and the menu
        // is hidden.
        if (LobbyManager.Instance != null)
        {
            LobbyManager.Instance.LeaveRoom();
            return;
        }

        if (GameManager.Instance != null)  // Player is in a game already
        {
            GameManager.Instance.LeaveRoom();
            return;
        }

        if (ShopManager.Instance != null)
        {
            ShopManager.Instance.LeaveRoom();
        }

        if (BuildingManagerSO.Instance != null)
        {
            BuildingManagerSO.Instance.LeaveRoom();
        }

        if (CampaignManager.Instance != null)
        {
            CampaignManager.Instance.LeaveRoom();
        }
        Hide();
    }

    /// <summary>
    /// GameManager is told after each settings change so it can pick up the new saved values, if it
    /// exists.
    /// </summary>
    private void UpdateGameManager()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.OnSettingsChanged();
        }
    }
}
