/*
 * Runs the lobby screen of a Photon room. Start fills the room code and the room settings texts
 * from the room properties, wires the start, ready and not-ready buttons, and shows the map
 * selectors that fit the room's race type. It then shows or hides host-only and client-only
 * objects depending on whether the local client is the master client. The buttons forward their
 * presses to LobbyManager.Instance. UpdateHost is public and applies the role visibility again
 * each time it is called.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Text;
using System;


public class LobbyMenu : MonoBehaviour
{
    [SerializeField] private Button _startGameButton;
    [SerializeField] private Button _readyButton;
    [SerializeField] private Button _notReadyButton;
    [SerializeField] private TMP_Text _roomCodeText;
    [SerializeField] private TMP_Text _maxPlayersText;
    [SerializeField] private TMP_Text _maxSpectatorsText;
    [SerializeField] private TMP_Text _buildTimeText;
    [SerializeField] private TMP_Dropdown _raceTypeDropdown;
    [SerializeField] private MapDisplay _speedRecordSelector;
    [SerializeField] private MapDisplay _slalomSelector;
    [SerializeField] private MapDisplay _manoeuvrabilitySelector;
    [SerializeField] private MapDisplay _championshipSelector;
    [SerializeField] private GameObject[] _hostOnly;
    [SerializeField] private GameObject[] _clientOnly;
    [SerializeField] private ShopInventory _inventory;
    [SerializeField] private CourseOptions _courseOptions;

    private void Start()
    {
        // InitializeComponents runs before UpdateHost, and both run only once, so each button
        // listener is added a single time.
        InitializeComponents();
        UpdateHost();
    }

    public void UpdateRoleTo(string role)
    {
        if (role == PlayerModeExtension.PLAYER_STRING)
        {
        }
    }

    public void UpdateHost()
    {
        // Only the Photon master client counts as host; every other client gets the client-only
        // objects instead.
        bool isHost = PhotonNetwork.IsMasterClient;
        bool isClient = !isHost;

        foreach (GameObject go in _hostOnly)
        {
            go.SetActive(isHost);
        }

        foreach (GameObject go in _clientOnly)
        {
            go.SetActive(isClient);
        }
    }

    /// <summary>
    /// OnStartGamePressed turns the start button off, so other code calls this to turn it back on.
    /// </summary>
    public void SetStartButtonInteraction(bool interactable)
    {
        _startGameButton.interactable = interactable;
    }

    private void InitializeComponents()
    {
        // UpdateRoomCode reads PhotonNetwork.CurrentRoom without a null check, so this object must
        // start while the client is in a room.
        UpdateRoomCode();

        // Set up button listeners
        _startGameButton.onClick.AddListener(OnStartGamePressed);
        _readyButton.onClick.AddListener(OnReadyPressed);
        _notReadyButton.onClick.AddListener(OnNotReadyPressed);

        // Display room settings info
        _maxPlayersText.text = RoomPropertiesUtility.GetMaxPlaxerCount().ToString();
        _maxSpectatorsText.text = RoomPropertiesUtility.GetMaxSpectatorCount().ToString();
        _buildTimeText.text = RoomPropertiesUtility.GetBuildTime().ToString();
        LoadCourses();
    }

    private void LoadCourses()
    {
        // The stored race type is a dropdown index. The lower-cased label of that option decides
        // which selectors appear; an index whose label is "Energy Boat Challenge" becomes "energy
        // boat challenge" and turns on all four selectors.
        _raceTypeDropdown.value = RoomPropertiesUtility.GetRaceType();
        string raceType = _raceTypeDropdown.options[_raceTypeDropdown.value].text.ToLower();
        string[] mapNames = RoomPropertiesUtility.GetMap();
        List<MapData> selectedCourses = new();

        // Each stored map name is resolved through CourseOptions, and the list keeps the order of
        // the names.
        for (int i = 0; i < mapNames.Length; i++)
        {
            selectedCourses.Add(_courseOptions.GetMapDataByName(mapNames[i]));
        }

        StringBuilder sb = new("Maps in the lobby:\n");
        foreach (MapData m in selectedCourses)
        {
            sb.Append(" - ").AppendLine(m.UniqueName);
        }
        Debug.Log(sb);

        // Each of the four blocks shows its selector for its own race type or for "energy boat
        // challenge", and hides it otherwise.
        if (raceType == "speed record" || raceType == "energy boat challenge")
        {
            _speedRecordSelector.gameObject.SetActive(true);
            // Find returns null when no listed map has this course type, and SelectMap then leaves
            // the display as it was.
            MapData course = selectedCourses.Find(md => md.Type == CourseType.Speed);
            _speedRecordSelector.SelectMap(course);
        }
        else
        {
            _speedRecordSelector.gameObject.SetActive(false);
        }

        if (raceType == "slalom" || raceType == "energy boat challenge")
        {
            _slalomSelector.gameObject.SetActive(true);
            MapData course = selectedCourses.Find(md => md.Type == CourseType.Slalom);
            _slalomSelector.SelectMap(course);
        }
        else
        {
            _slalomSelector.gameObject.SetActive(false);
        }

        if (raceType == "manoeuvrability" || raceType == "energy boat challenge")
        {
            _manoeuvrabilitySelector.gameObject.SetActive(true);
            MapData course = selectedCourses.Find(md => md.Type == CourseType.Circuit);
            _manoeuvrabilitySelector.SelectMap(course);
        }
        else
        {
            _manoeuvrabilitySelector.gameObject.SetActive(false);
        }

        if (raceType == "championship" || raceType == "energy boat challenge")
        {
            _championshipSelector.gameObject.SetActive(true);
            MapData course = selectedCourses.Find(md => md.Type == CourseType.Championship);
            _championshipSelector.SelectMap(course);
        }
        else
        {
            _championshipSelector.gameObject.SetActive(false);
        }
    }

    private void UpdateRoomCode()
    {
        // Rooms hidden from the public listing show their name as the code, while visible rooms
        // hide the code text.
        if (!PhotonNetwork.CurrentRoom.IsVisible)
        {
            _roomCodeText.text = PhotonNetwork.CurrentRoom.Name;
        }
        else
        {
            _roomCodeText.gameObject.SetActive(false);
        }
    }

    private void OnStartGamePressed()
    {
        _startGameButton.interactable = false;   // Prevent multiple calls
        LobbyManager.Instance.StartGame();
    }

    private void OnReadyPressed()
    {
        SetReadyState(true);
    }

    private void OnNotReadyPressed()
    {
        SetReadyState(false);
    }

    /// <summary>
    /// LobbyManager is told the new state first. The buttons then swap so that only the one that
    /// reverses the state is visible.
    /// </summary>
    private void SetReadyState(bool isReady)
    {
        LobbyManager.Instance.SetReadyState(isReady);
        _readyButton.gameObject.SetActive(!isReady);
        _notReadyButton.gameObject.SetActive(isReady);
    }
}
