/*
 * Runs a form for joining a room as a spectator: it fills the nickname and room code inputs,
 * checks the nickname, and on button press sets up Launcher as a non-host spectator and connects.
 * Room code edits go straight into the shared MenuContext. Nickname edits are saved to PlayerPrefs
 * and Photon's NickName only when the name is not empty. Validation messages collect in a set that
 * drives both the error text and whether the button can be pressed. Photon join failures show
 * their message in the same text.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpectateGameMenuController : MonoBehaviourPunCallbacks
{
    [SerializeField]
    private TMP_InputField _roomCodeInputField;
    [SerializeField]
    private TMP_InputField _nicknameInputField;
    [SerializeField]
    private Button _spectateButton;
    [SerializeField]
    private TMP_Text _errorText;

    private MenuContext _context;
    /// <summary>
    /// Keyed by message text, so registering the same violation twice keeps a single entry.
    /// </summary>
    private HashSet<string> _validationErrors = new HashSet<string>();

    private void Awake()
    {
        // Listeners are attached once here rather than in OnEnable, so enabling the menu again
        // does not add duplicate listeners.
        _context = GetComponentInParent<MenuContext>();
        InitializeEventListeners();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        UpdateInputFields();
        // Runs after UpdateInputFields, so any validation message shown while the fields were
        // filled is hidden on enable. The button state set by validation stays as it was.
        _errorText.gameObject.SetActive(false);
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        ShowError(message);
    }

    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        ShowError(message);
    }

    private void ShowError(string message)
    {
        _errorText.gameObject.SetActive(true);
        _errorText.text = message;
        // An empty message, such as when no validation errors remain, leaves the text hidden.
        _errorText.gameObject.SetActive(!string.IsNullOrEmpty(message));
    }

    private void InitializeEventListeners()
    {
        _roomCodeInputField.onValueChanged.AddListener(OnRoomCodeChanged);
        _nicknameInputField.onValueChanged.AddListener(OnNicknameUpdated);
        _spectateButton.onClick.AddListener(JoinGame);
    }

    private void UpdateInputFields()
    {
        string nickname = PlayerPrefsUtility.GetNickname();
        _nicknameInputField.text = nickname;
        // Set here without a check, whereas OnNicknameUpdated sets NickName only for a non-empty
        // name.
        PhotonNetwork.NickName = nickname;

        OnNicknameUpdated(nickname);

        _roomCodeInputField.text = _context.RoomCode;
    }

    /// <summary>
    /// Returns isViolated so callers can stop early. The button is enabled again only when the set
    /// becomes empty, so clearing one of two errors leaves it disabled.
    /// </summary>
    private bool RegisterValidationResult(string error, bool isViolated)
    {
        if (isViolated)
        {
            _validationErrors.Add(error);
            _spectateButton.interactable = false;
        }
        else
        {
            _validationErrors.Remove(error);
            if (_validationErrors.Count == 0)
            {
                _spectateButton.interactable = true;
            }
        }

        // The message is rebuilt from the whole set each time, one error per line.
        StringBuilder stringBuilder = new StringBuilder();

        foreach (string validationError in _validationErrors)
        {
            stringBuilder.AppendLine(validationError);
        }

        ShowError(stringBuilder.ToString());

        return isViolated;
    }

    private void OnRoomCodeChanged(string roomCode)
    {
        _context.RoomCode = roomCode;
    }

    private void OnNicknameUpdated(string nickname)
    {
        if (RegisterValidationResult("Nickname can not be empty", string.IsNullOrEmpty(nickname)))
        {
            return;
        }

        PlayerPrefsUtility.SetNickname(nickname);
        PhotonNetwork.NickName = nickname;
    }

    private void JoinGame()
    {
        // Configures Launcher as a non-host with the typed room code and spectator mode before
        // Connect is called.
        Launcher.Instance.SetHost(false);
        Launcher.Instance.SetRoomCode(_roomCodeInputField.text);
        Launcher.Instance.SetLocalPlayerModeToSpectator();
        Launcher.Instance.Connect();
    }
}
