using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;

/// <summary>
/// Menu-side entry point. It connects to Photon and creates or joins a room whose custom properties
/// carry the race setup that GameManager reads later.
/// </summary>
public class Launcher : MonoBehaviourPunCallbacks
{
    #region Private Serializable Fields

    /// <summary>
    /// The maximum number of players per room. When a room is full, it can't be joined by new players, and so new room will be created
    /// </summary>
    [Tooltip("The maximum number of players per room. When a room is full, it can't be joined by new players, and so new room will be created")]
    [SerializeField]
    private int _maxPlayersPerRoom = 10;

    [SerializeField]
    private int _maxSpectatorsPerRoom = 10;

    [SerializeField]
    private TMP_Text _joinFailedText;

    [SerializeField]
    private TMP_Text _spectateFailedText;

    [SerializeField]
    private TMP_Text _gameVersionText;

    [SerializeField]
    private float _errorDisplayTime = 2;

    [SerializeField]
    private string _roomCode = "";
    
    #endregion

    #region Private Fields
    private bool _isConnecting;
    private bool _isHost;
    private int _buildTime = (60 * 5);

    private PropertyPoolHolder.PoolType _propertyPoolType = PropertyPoolHolder.PoolType.Random;

    // Championship or other campaign mode
    private bool _campaignMode;

    // The lineup of the courses played in the room
    private string[] _courses;

    // The mapdata Ids that we want to pass to the room
    private string[] _mapDataIds;

    // Gets if the game is a "Race" or "TIme trial (bell) game or (Tutorial game?)
    private int _raceType;

    #endregion

    #region Public Static Fields

    public static Launcher Instance { get; private set; }
    /// <summary>
    /// Its value matches the literal key written in OnJoinedRoom. Changing one does not change the
    /// other.
    /// </summary>
    public static string LAST_ROOM_CODE_KEY = "Last room";

    #endregion

    #region MonoBehaviour CallBacks

    /// <summary>
    /// MonoBehaviour method called on GameObject by Unity during early initialization phase.
    /// </summary>
    /// 

    private void Awake()
    {
        Instance = this;
        PhotonNetwork.AutomaticallySyncScene = true;

        if (_gameVersionText != null)
        {
            _gameVersionText.text = "Version: " + Application.version;
        }

        // #Critical
        // this makes sure we can use PhotonNetwork.LoadLevel() on the master client and all clients in the same room sync their level automatically
    }

    private void Start()
    {
        PhotonNetwork.OfflineMode = false;

        // Always disconnect, we are going to create a new connection to the server
        PhotonNetwork.Disconnect();

        // Setting a Photon custom property to null removes it. This clears every key left on the
        // local player from a previous game, such as the player mode.
        ExitGames.Client.Photon.Hashtable removeAll = new ExitGames.Client.Photon.Hashtable();

        foreach (System.Collections.DictionaryEntry kvp in PhotonNetwork.LocalPlayer.CustomProperties)
        {
            removeAll.Add(kvp.Key, null);
        }

        PhotonNetwork.LocalPlayer.SetCustomProperties(removeAll);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Start the connection process.
    /// - If already connected, we attempt joining a room
    /// - if not yet connected, Connect this application instance to Photon Cloud Network
    /// </summary>
    public void Connect()
    {
        PhotonNetwork.OfflineMode = false;

        // we check if we are connected or not, we join if we are , else we initiate the connection to the server.
        if (PhotonNetwork.IsConnected)
        {
            JoinRoom();
        }
        else
        {
            // #Critical, we must first and foremost connect to Photon Online Server.
            _isConnecting = PhotonNetwork.ConnectUsingSettings();
            PhotonNetwork.GameVersion = Application.version;
        }
    }

    public void SetHost(bool isHost)
    {
        _isHost = isHost;
    }

    public void SetRoomCode(string code)
    {
        _roomCode = code;
    }

    /// <summary>
    /// Read only when a room is created. Campaign start forces it to 1.
    /// </summary>
    public void SetPlayerCount(int count)
    {
        _maxPlayersPerRoom = count;
    }

    public void SetSpectatorCount(int count)
    {
        _maxSpectatorsPerRoom = count;
    }


    public void SetSingleRaceCourse(string course)
    {
        _courses = new string[] 
        {
            course
        };
    }

    public void SetSingleRaceCourseWithSpeedRecord(string course)
    {
        // Speed record is played before the chosen course, so that course has index 1.
        _courses = new string[]
        {
                    "Speed record",
                    course
        };
    }

    public void SetCourseList(string[] courses)
    {
        _courses = courses;
    }

    public void SetMapDataArray(string[] mapDataIds)
    {
        _mapDataIds = mapDataIds;
    }

    public void SetChampionshipCourses()
    {
        // Order matters, because the room's CourseNr indexes this array.
        _courses = new string[]
        {
            "Speed record",
            "Manoeuvrability",
            "Slalom",
            "Championship setup scene",
            "Championship",
        };
    }

    public void SetChampionshipCoursesOffline()
    {
        _courses = new string[]
        {
            "Speed record",
            "Manoeuvrability",
            "Slalom",
            "Championship setup scene",
            "Championship",
        };
    }

    public void SetTestChampionshipCourses()
    {
        _courses = new string[]
        {
            "Speed record",
            "Championship setup scene",
            "Championship",
        };
    }



    public void SetCourseType(int type)
    {
        _raceType = type;
    }

    public void SetLocalPlayerModeToPlayer()
    {
        PlayerModeExtension.SetToPlayer(PhotonNetwork.LocalPlayer);
        Debug.Log("Local player is set to Player mode");
    }

    public void SetLocalPlayerModeToSpectator()
    {
        PlayerModeExtension.SetToSpectator(PhotonNetwork.LocalPlayer);
        Debug.Log("Local player is set to Spectator mode");
    }

    public void SetBuildTimeAsString(string buildTimeString)
    {
        // int.Parse throws on non-numeric input.
        _buildTime = int.Parse(buildTimeString);
    }

    private void SetBuildTimeToRoom()
    {
        // Rewrites BuildTime on the room's first occupant, although room creation already included
        // it.
        ExitGames.Client.Photon.Hashtable roomProp = new ExitGames.Client.Photon.Hashtable
        {
            { "BuildTime", _buildTime },
        };
        PhotonNetwork.CurrentRoom.SetCustomProperties(roomProp);
    }



    public void SetPropertyPool(bool isRandom)
    {
        if (isRandom)
        {
            _propertyPoolType = PropertyPoolHolder.PoolType.Random;
        }
        else
        {
            _propertyPoolType = PropertyPoolHolder.PoolType.Default;
        }
    }



    public void StartCampaign()
    {
        PhotonNetwork.NickName = SaveManager.Instance.Nickname;
        _campaignMode = true;
        // An empty list is valid. JoinOrCreatePrivateRoom checks the length before reading the
        // first entry.
        _courses = new string[] {};
        StartOfflineMode();
    }

    /// <summary>
    /// Forces one player, no spectators and host mode. PUN raises OnConnectedToMaster when
    /// OfflineMode becomes true, and _isConnecting makes that callback create the room.
    /// </summary>
    public void StartOfflineMode()
    {
        SetPlayerCount(1);
        SetSpectatorCount(0);
        SetHost(true);
        _isConnecting = true;
        SetLocalPlayerModeToPlayer();

        PhotonNetwork.OfflineMode = true;
        return;
    }

    #endregion

    #region MonoBehaviourPunCallbacks Callbacks
    /// <summary>
    /// Called after the connection to the master is established and authenticated
    /// </summary>
    public override void OnConnectedToMaster()
    {
        Debug.Log("Launcher: OnConnectedToMaster() was called by PUN");

        // we don't want to do anything if we are not attempting to join a room. 
        // this case where isConnecting is false is typically when you lost or quit the game, when this level is loaded, OnConnectedToMaster will be called, in that case
        // we don't want to do anything.
        if (_isConnecting)
        {
            JoinRoom();
            _isConnecting = false;
        }
    }

    /// <summary>
    /// Called after disconnecting from the Photon server.
    /// </summary>
    public override void OnDisconnected(DisconnectCause cause)
    {
        _isConnecting = false;

        Debug.LogWarningFormat("Launcher: OnDisconnected() was called by PUN with reason {0}", cause);
    }

    /// <summary>
    /// Called when a JoinRandom() call failed. The parameter provides ErrorCode and message.
    /// </summary>
    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        Debug.Log("PUN Basics Tutorial/Launcher:OnJoinRandomFailed() was called by PUN. No random room available, so we create one.\nCalling: PhotonNetwork.CreateRoom");

        // Only a host creates rooms. Any other client shows the error and disconnects instead.
        if (!_isHost)
        {
            // Don't create a room automaticly if this client did not create the room
            ShowErrorText();
            PhotonNetwork.Disconnect();
            Debug.Log("No room is available, please create one!");
        }
    }

    /// <summary>
    /// Called when entering a room (by creating or joining it). Called on all clients (including the Master Client).
    /// </summary>
    public override void OnJoinedRoom()
    {
        Debug.Log("Launcher: OnJoinedRoom() called by PUN. Now this client is in a room.");

        // Stores the typed code for a later rejoin. The PlayerPrefs entry holds the actual room
        // name, which for a random join is server-assigned.
        ReconnectHelper.LastRoomCode = _roomCode;
        PlayerPrefs.SetString("Last room", PhotonNetwork.CurrentRoom.Name);

        // Only the first occupant loads a scene here. Later joiners load nothing in this callback.
        if (PhotonNetwork.CurrentRoom.PlayerCount == 1)
        {
            SetBuildTimeToRoom();

            if (PhotonNetwork.OfflineMode)
            {
                if (RoomPropertiesUtility.IsCampaignMode())
                {
                    LoadingScreen.Instance.FadeInAndLoad("Campaign scene");
                }
                else
                {
                    LoadingScreen.Instance.FadeInAndLoad("Building scene", "Get ready to build your boat");
                }
            }
            else
            {
                LoadingScreen.Instance.FadeInAndLoad("Lobby Menu scene");
            }
        }
    }

    /// <summary>
    /// Called when a JoinRoom() call failed. The parameter provides ErrorCode and message.
    /// </summary>
    /// <remarks>
    /// Most likely because the room name is already taken or does not exist.
    /// </remarks>
    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        ShowErrorText();
        PhotonNetwork.Disconnect();
        // Cleared so the next JoinRoom with the same code does not try a rejoin.
        ReconnectHelper.LastRoomCode = "";
        Debug.LogErrorFormat("Room creation failed with error code {0} and error message {1}", returnCode, message);
    }

    /// <summary>
    /// Called when this clients create room request has failed
    /// </summary>
    public override void OnCreateRoomFailed(short returnCode, string message)
    {
        Debug.LogWarning("Create room failed (" + message + ")");
    }

    #endregion

    #region Private Methods

    private void JoinRoom()
    {
        if (_isHost)
        {
            JoinOrCreatePrivateRoom();
        }
        else
        {
            if (string.IsNullOrEmpty(_roomCode))
            {
                JoinRandomRoom();
            }
            else
            {
                string lastRoomCode = ReconnectHelper.LastRoomCode;
                // A rejoin is tried only for the code of the last joined room. If RejoinRoom
                // returns false, the code is forgotten and an ordinary join is made.
                if (lastRoomCode != "" && lastRoomCode == _roomCode)
                {
                    Debug.Log("Trying to reconnect to last room");
                    if (PhotonNetwork.RejoinRoom(_roomCode) == true)
                    {
                        return;
                    }
                    else
                    {
                        ReconnectHelper.LastRoomCode = "";
                        Debug.Log("Reconnect failed");
                    }
                }
                
                Debug.Log("Connecting to private room");
                PhotonNetwork.JoinRoom(_roomCode);
            }
        }
    }

    private void JoinOrCreatePrivateRoom()
    {
        Debug.Log("Entering private room");

        // _courses must be set before a host connects; a null array throws here. The Champions'
        // course caps players at 8 but leaves spectators uncapped.
        if (_courses.Length > 0 && _courses[0] == "Champions' course")
        {
            if (_maxPlayersPerRoom > 8)
            {
                _maxPlayersPerRoom = 8;
            }
        }

        RoomOptions options = new RoomOptions
        {
            // A dropped player keeps its place for a minute and can rejoin with the room code
            PlayerTtl = 60000,
            EmptyRoomTtl = 0,
            CustomRoomProperties = new ExitGames.Client.Photon.Hashtable
            {
                { "Courses", _courses },
                { "RaceType", _raceType },
                { "CourseNr", 0 },
                { "MaxPlayers", _maxPlayersPerRoom },
                { "MaxSpectators", _maxSpectatorsPerRoom },
                { "Pool", (int)_propertyPoolType },
                { "BuildTime", _buildTime },
                { RoomPropertiesUtility.MAP_KEY, _mapDataIds },
            },
            PublishUserId = true,
            MaxPlayers = System.Convert.ToByte(_maxPlayersPerRoom + _maxSpectatorsPerRoom)
        };

        if (_campaignMode)
        {
            options.CustomRoomProperties[RoomPropertiesUtility.GAME_MODE_KEY] = RoomPropertiesUtility.CAMPAIGN_MODE;
        }
        else
        {
            options.CustomRoomProperties[RoomPropertiesUtility.GAME_MODE_KEY] = RoomPropertiesUtility.MULTIPLAYER_MODE;
        }

        // Without a code, the room is visible, server-named and reachable by JoinRandomRoom. With
        // a code, it is hidden and can only be joined by that name.
        if (string.IsNullOrEmpty(_roomCode))
        {
            options.IsVisible = true;
            PhotonNetwork.CreateRoom(null, options, null);
        }
        else
        {
            options.IsVisible = false;
            PhotonNetwork.CreateRoom(_roomCode, options, null);
        }

        Debug.Log(string.Format("Romm created: max players: {0}, max spectators: {1}", _maxPlayersPerRoom, _maxSpectatorsPerRoom));
    }

    private void JoinRandomRoom()
    {

        // #Critical
        // The first we try to do is to join a potential existing room. 
        // If there is, good, else, we'll be called back with OnJoinRandomFailed()
        PhotonNetwork.JoinRandomRoom();
    }

    private void ShowErrorText()
    {
        _joinFailedText.gameObject.SetActive(true);
        _spectateFailedText.gameObject.SetActive(true);
        // Without a code, only the join text is replaced; the spectate label shows whatever text
        // it already had.
        if (_roomCode == "")
        {
            _joinFailedText.text = "No open game is available.";
        }
        else
        {
            _joinFailedText.text = "No game is available with this code.";
            _spectateFailedText.text = "No game is available with this code.";
        }
        _isConnecting = true;
        LeanTween.delayedCall(_errorDisplayTime, () =>
        {
            // The labels may be destroyed if the scene changes during the delay; Unity then
            // compares them equal to null.
            if (_joinFailedText != null)
            {
                _joinFailedText.gameObject.SetActive(false);
            }
        });
        LeanTween.delayedCall(_errorDisplayTime, () =>
        {
            if (_spectateFailedText != null)
            {
                _spectateFailedText.gameObject.SetActive(false);
            }
        });
    }

    #endregion
}
