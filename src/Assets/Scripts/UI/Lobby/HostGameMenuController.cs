using System.Collections;
using System.Collections.Generic;   // To use Lists and dictionaries.
using System.Linq;                  // To use LINQs such as .Except() and .ToList().
using System.Text;                  // For StringBuilder.

using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Photon.Pun;                   // Must be included for each Scene where a photon network is needed.
using Photon.Realtime;              // For regions.

#if UNITY_EDITOR    // To use UnityEditor scripts.
using UnityEditor;
#endif

public class HostGameMenuController : MonoBehaviourPunCallbacks
{
    [SerializeField] private TMP_InputField _roomCodeInputField;
    [SerializeField] private TMP_InputField _nicknameInputField;
    [SerializeField] private TMP_Dropdown   _flagDropdown;
    [SerializeField] private Image          _flagImage;
    [SerializeField] private Slider         _maxPlayersSlider;
    [SerializeField] private Slider         _maxSpectatorsSlider;
    [SerializeField] private TMP_InputField _buildTimeInputField;
    [SerializeField] private Toggle         _spectatorToggle;
    [SerializeField] private TMP_Dropdown   _raceTypeDropdown;
    [SerializeField] private CourseScrollSelector _speedRecordSelector;
    [SerializeField] private CourseScrollSelector _slalomSelector;
    [SerializeField] private CourseScrollSelector _manoeuvrabilitySelector;
    [SerializeField] private CourseScrollSelector _championshipSelector;
    [SerializeField] private TMP_Text       _errorText;
    [SerializeField] private Button         _startButton;
    [SerializeField] private ShopInventory  _inventory;
    [SerializeField] private CourseOptions _courseOptions;
    private MenuContext _context;
    private HashSet<string> _validationErrors = new HashSet<string>();

    #region Callbacks
    private void Awake()
    {
        _context = GetComponentInParent<MenuContext>();
        OnRaceTypeSelected(0);

        InitializeEventListeners();
        LoadFlagOptions();
        LoadCourseOptions();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        UpdateInputFields();
        UpdateFlag();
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

    public override void OnCreateRoomFailed(short returnCode, string message)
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
        _raceTypeDropdown.onValueChanged.AddListener(OnRaceTypeSelected);
        _roomCodeInputField.onValueChanged.AddListener(OnRoomCodeChanged);
        _nicknameInputField.onValueChanged.AddListener(OnNicknameUpdated);
        _flagDropdown.onValueChanged.AddListener(OnFlagSelected);
        _spectatorToggle.onValueChanged.AddListener(OnModeUpdated);
        _buildTimeInputField.onValueChanged.AddListener(OnBuildTimeUpdated);
        _startButton.onClick.AddListener(StartGame);
    }

    private bool RegisterValidationResult(string error, bool isViolated)
    {
        if (isViolated)
        {
            _validationErrors.Add(error);
            _startButton.interactable = false;
        }
        else
        {
            _validationErrors.Remove(error);
            if (_validationErrors.Count == 0)
            {
                _startButton.interactable = true;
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

    private void OnRaceTypeSelected(int index)
    {
        string label = _raceTypeDropdown.options[index].text.ToLower();
        _speedRecordSelector.transform.parent.gameObject.SetActive(label == "speed record" || label == "energy boat challenge");
        _slalomSelector.transform.parent.gameObject.SetActive(label == "slalom" || label == "energy boat challenge");
        _manoeuvrabilitySelector.transform.parent.gameObject.SetActive(label == "manoeuvrability" || label == "energy boat challenge");
        _championshipSelector.transform.parent.gameObject.SetActive(label == "championship" || label == "energy boat challenge");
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

    private void LoadCourseOptions()
    {
        _speedRecordSelector.Initialize(_courseOptions.speedRecordData);
        _manoeuvrabilitySelector.Initialize(_courseOptions.circuitData);
        _slalomSelector.Initialize(_courseOptions.slalomData);
        _championshipSelector.Initialize(_courseOptions.championshipData);
    }


    private void OnRoomCodeChanged(string roomCode)
    {
        _context.RoomCode = roomCode;
    }

    private void OnModeUpdated(bool isSpectator)
    {
        _flagDropdown.interactable = !isSpectator;
        _flagImage.gameObject.SetActive(!isSpectator);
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

    private void OnMaxPlaxersUpdated(string maxPlayers)
    {
        bool isNumber = int.TryParse(maxPlayers, out int result);
        RegisterValidationResult("Max players must be a number", !isNumber);

        if (isNumber)
        {
            RegisterValidationResult("Max players must be between 1 and 10", result < 1 || result > 10);
        }
    }

    private void OnMaxSpectatorsUpdated(string maxSpectators)
    {
        bool isNumber = int.TryParse(maxSpectators, out int result);
        RegisterValidationResult("Max spectators must be a number", !isNumber);

        if (isNumber)
        {
            RegisterValidationResult("Max spectators must be between 0 and 10", result < 0 || result > 10);
        }
    }

    private void OnBuildTimeUpdated(string buildTIme)
    {
        bool isNumber = int.TryParse(buildTIme, out int result);
        RegisterValidationResult("Build time must be a number", !isNumber);

        if (isNumber)
        {
            RegisterValidationResult("Build time must be between 0 and 3599", result < 0 || result > 3599);
        }
    }

    private void StartGame()
    {
        // Reset errors.
        ShowError(null);

        Launcher.Instance.SetHost(true);
        Launcher.Instance.SetRoomCode(_roomCodeInputField.text);
        Launcher.Instance.SetBuildTimeAsString(_buildTimeInputField.text);
        Launcher.Instance.SetSpectatorCount(Mathf.FloorToInt(_maxSpectatorsSlider.value));
        Launcher.Instance.SetPropertyPool(true);
        PhotonNetwork.LocalPlayer.SetFlag(_inventory.GetFlagItems().IndexOf(_inventory.GetFlagItems().Where(si => si.UnlockGroup != "misc").ElementAt(_flagDropdown.value)));

        if (_spectatorToggle.isOn)
        {
            Launcher.Instance.SetLocalPlayerModeToSpectator();
        }
        else
        {
            Launcher.Instance.SetLocalPlayerModeToPlayer();
        }

        List<string> scenes = new List<string>();
        List<string> mapDataNames = new List<string>();
        List<int> maxPlayerCounts = new List<int>();

        if (_speedRecordSelector.gameObject.activeInHierarchy)
        {
            scenes.AddRange(_speedRecordSelector.GetSelected().SceneNames);
            mapDataNames.Add(_speedRecordSelector.GetSelected().UniqueName);
            maxPlayerCounts.Add(_speedRecordSelector.GetSelected().MaxPlayerCount);
        }
        
        if (_slalomSelector.gameObject.activeInHierarchy)
        {
            scenes.AddRange(_slalomSelector.GetSelected().SceneNames);
            mapDataNames.Add(_slalomSelector.GetSelected().UniqueName);
            maxPlayerCounts.Add(_slalomSelector.GetSelected().MaxPlayerCount);
        }

        if (_manoeuvrabilitySelector.gameObject.activeInHierarchy)
        {
            scenes.AddRange(_manoeuvrabilitySelector.GetSelected().SceneNames);
            mapDataNames.Add(_manoeuvrabilitySelector.GetSelected().UniqueName);
            maxPlayerCounts.Add(_manoeuvrabilitySelector.GetSelected().MaxPlayerCount);
        }

        if (_championshipSelector.gameObject.activeInHierarchy)
        {
            scenes.AddRange(_championshipSelector.GetSelected().SceneNames);
            mapDataNames.Add(_championshipSelector.GetSelected().UniqueName);
            maxPlayerCounts.Add(_championshipSelector.GetSelected().MaxPlayerCount);
        }

        Launcher.Instance.SetCourseList(scenes.ToArray());
        Launcher.Instance.SetCourseType(_raceTypeDropdown.value);
        Launcher.Instance.SetMapDataArray(mapDataNames.ToArray());

        int roomPlayerCount = Mathf.FloorToInt(_maxPlayersSlider.value);
        maxPlayerCounts.Add(roomPlayerCount);
        Launcher.Instance.SetPlayerCount(Mathf.FloorToInt(maxPlayerCounts.Min()));

        #region Photon stuff

        Launcher.Instance.Connect();
        
        #endregion
    }
}
