using System.Collections;
using System.Collections.Generic;           // To use Lists and dictionaries.
using System.Linq;                          // To use Enumerable.First(<condition>).
using System.Text;                          // For StringBuilder.

using UnityEngine;
using UnityEngine.UI;                       // To access UI related classes.
using TMPro;                                // To access TextMeshPro related classes.

using Photon.Pun;                           // Must be included for each Scene where a photon network is needed.
using Photon.Realtime; 
using PhotonHashtable = ExitGames.Client.Photon.Hashtable; // Alias.

#if UNITY_EDITOR    // To use UnityEditor scripts.
using UnityEditor;  // AssetDatabase
#endif

public class JoinGameMenuController : MonoBehaviourPunCallbacks
{
    [SerializeField] private TMP_InputField _roomCodeInputField;
    [SerializeField] private TMP_InputField _nicknameInputField;
    [SerializeField] private TMP_Dropdown   _flagDropdown;
    [SerializeField] private Image          _flagImage;
    [SerializeField] private Button         _joinButton;
    [SerializeField] private TMP_Text       _errorText;
    [SerializeField] private ShopInventory  _inventory;
    private MenuContext _context;
    private HashSet<string> _validationErrors = new HashSet<string>();

    #region Callbacks
    private void Awake()
    {
        _context = GetComponentInParent<MenuContext>();

        InitializeEventListeners();
        LoadFlagOptions();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        PhotonNetwork.AddCallbackTarget(this);
        UpdateInputFields();
        UpdateFlag();
        _errorText.gameObject.SetActive(false);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        PhotonNetwork.RemoveCallbackTarget(this);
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
        _errorText.gameObject.SetActive(!string.IsNullOrEmpty(message));
    }
    #endregion

    private void InitializeEventListeners()
    {
        _roomCodeInputField.onValueChanged.AddListener(OnRoomCodeChanged);
        _nicknameInputField.onValueChanged.AddListener(OnNicknameUpdated);
        _flagDropdown.onValueChanged.AddListener(OnFlagSelected);
        _joinButton.onClick.AddListener(JoinGame);
    }

    private void UpdateInputFields()
    {
        string nickname = PlayerPrefsUtility.GetNickname();
        _nicknameInputField.text = nickname;
        PhotonNetwork.NickName = nickname;

        OnNicknameUpdated(nickname);
        _roomCodeInputField.text = _context.RoomCode;
    }

    private void UpdateFlag()
    {
        int index = PlayerPrefsUtility.GetFlag();

        _flagDropdown.value = index;
        OnFlagSelected(index);
    }

    private bool RegisterValidationResult(string error, bool isViolated)
    {
        if (isViolated)
        {
            _validationErrors.Add(error);
            _joinButton.interactable = false;
        }
        else
        {
            _validationErrors.Remove(error);
            if (_validationErrors.Count == 0)
            {
                _joinButton.interactable = true;
            }
        }

        StringBuilder stringBuilder = new StringBuilder();

        foreach (string validationError in _validationErrors)
        {
            stringBuilder.AppendLine(validationError);
        }
        ShowError(stringBuilder.ToString());
        return isViolated;
    }

    private void LoadFlagOptions()
    {
        _flagDropdown.options.Clear();

        IEnumerable<FlagShopItem> options = _inventory.GetFlagItems().Where(si => si.UnlockGroup != "misc");
        List<TMP_Dropdown.OptionData> flagOptions = new List<TMP_Dropdown.OptionData>();

        foreach (FlagShopItem item in options)
        {
            flagOptions.Add(new TMP_Dropdown.OptionData(item.DisplayName, item.Icon));
        }

        _flagDropdown.AddOptions(flagOptions);
    }

    private void OnFlagSelected(int index)
    {
        if (_flagImage != null)
        {
            _flagImage.sprite = _flagDropdown.options[index].image;
        }

        PlayerPrefsUtility.SetFlag(index);
    }

    private void OnNicknameUpdated(string nickname)
    {
        if (RegisterValidationResult("Nickname can not be empty", string.IsNullOrEmpty(nickname)))
            return;

        PlayerPrefsUtility.SetNickname(nickname);
        PhotonNetwork.NickName = nickname;
    }

    private void OnRoomCodeChanged(string roomCode)
    {
        _context.RoomCode = roomCode;
    }

    private void JoinGame()
    {
        Launcher.Instance.SetHost(false);
        Launcher.Instance.SetRoomCode(_roomCodeInputField.text);
        PhotonNetwork.LocalPlayer.SetFlag(_inventory.GetFlagItems().IndexOf(_inventory.GetFlagItems().Where(si => si.UnlockGroup != "misc").ElementAt(_flagDropdown.value)));

        Launcher.Instance.SetLocalPlayerModeToPlayer();

        #region Photon stuff

        Launcher.Instance.Connect();

        #endregion
    }
}
