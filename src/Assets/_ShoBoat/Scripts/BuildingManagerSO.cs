using System;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using Photon.Pun.UtilityScripts;

/// <summary>
/// Comparable to the BuildingManger MonoBehaviour, but implemented for ScriptableObject BoatProperties.
/// </summary>
public class BuildingManagerSO : MonoBehaviourPunCallbacks
{
    #region Exposed Variables

    [SerializeField]
    private BoatPreview _boat;

    [SerializeField]
    private GameObject _playerMenu;

    [SerializeField]
    private GameObject _spectatorMenu;

    /// <summary>The TMP Text component displaying the remaining budget.</summary>
    [SerializeField]
    private TMPro.TMP_Text _budgetDisplay;

    /// <summary>The amount of money the players have to build their boats.</summary>
    [SerializeField, Tooltip("The amount of money the players have to build their boats.")]
    private int _initialBudget = 1000;

    /// <summary>The currency symbol to be shown on the UI.</summary>
    [SerializeField]
    private string _currency = "€";

    /// <summary>The prefab for the build player instance.</summary>
    [SerializeField]
    private GameObject _buildPlayerPrefab;

    /// <summary> The countdowns for the building (one in each panel) </summary>
    [SerializeField] private BuildTimer[] _timers;

    /// <summary>The amount of time (in seconds) the players have to build their boats.</summary>
    [SerializeField, Tooltip("The amount of time (in seconds) the players have to build their boats.")]
    private float _buildTime = 180.0f;

    [SerializeField]
    private AudioClip _music;

    [SerializeField]
    private PropertyPoolHolder _propertyPool;
    #endregion

    #region Public Properties

    public BoatPreview Boat { get => _boat; }

    public float BuildTime => _buildTime;

    public string Currency => _currency;
    #endregion

    #region Private Variables

    /// <summary>
    /// Per-category options built from the pool indices. Every selected value must be an element of
    /// its category's array, because only its index is sent over the network.
    /// </summary>
    private Dictionary<BuildingManager.PartCategory, BoatPropertiesSO[]> _availableProperties;
    private Dictionary<BuildingManager.PartCategory, BoatPropertiesSO> _selectedProperties;
    /// <summary>
    /// True only between LeaveRoom and OnLeftRoom. It stops OnDisconnected from rejoining while the
    /// player is leaving on purpose.
    /// </summary>
    private bool _leaving = false;
    /// <summary>
    /// Stays false until StartBuild. Until then OnPlayerReady returns at once, so early leave or
    /// master-switch events can't start the race.
    /// </summary>
    private bool _isBuildInProgress = false;

    #endregion

    #region Singleton

    /// <summary>
    /// Set in Awake. InfoCard, OverviewElement and the SO selectors read it, and some do so in
    /// their own Awake, so this Awake has to run before theirs.
    /// </summary>
    public static BuildingManagerSO Instance;

    #endregion

    #region PUN Callbacks
    /// <summary>
    /// Leaves the connection and load the main menu scene.
    /// </summary>
    public override void OnLeftRoom()
    {
        // Reset so that a later session in this scene starts with automatic rejoin enabled again.
        _leaving = false;
        // The name must match the scene name in the build settings exactly.
        SceneManager.LoadScene("Main Menu scene");
    }
    /// <summary>
    /// Handles disconnecting from the photon room.
    /// 
    /// Unless the player is leaving on purpose, a reconnect and rejoin of the room is attempted after a short delay.
    /// </summary>
    /// <param name="cause">The cause of the disconnection</param>
    public override void OnDisconnected(DisconnectCause cause)
    {
        Debug.LogWarningFormat("BuildingManager_SO: OnDisconnected() was called by PUN with reason {0}", cause);

        if (!_leaving)
        {
            // The 2 second wait gives the client time to settle before the rejoin. The callback
            // runs later on the main thread through LeanTween.
            LeanTween.delayedCall(2.0f, () =>
            {
                // Returns false when the reconnect can't be started. The result is only logged,
                // with no further retry here.
                bool rejoinResult = PhotonNetwork.ReconnectAndRejoin();
                Debug.Log(string.Format("Rejoining the room with result [{0}]", rejoinResult));
            });
        }

    }
    /// <summary>
    /// Logs the player that joined the photon room.
    /// </summary>
    /// <param name="other">The player that joined the photon room</param>
    public override void OnPlayerEnteredRoom(Player other)
    {
        Debug.LogFormat("OnPlayerEnteredRoom() {0}", other.NickName); // not seen if you're the player connecting

        if (PhotonNetwork.IsMasterClient)
        {
            Debug.LogFormat("OnPlayerEnteredRoom IsMasterClient {0}", PhotonNetwork.IsMasterClient);
        }
    }
    /// <summary>
    /// Removes the player that left from the room player list and checks whether the remaining players are ready.
    /// </summary>
    /// <param name="other">The player that is leaving the photon room</param>
    public override void OnPlayerLeftRoom(Player other)
    {
        Debug.LogFormat("OnPlayerLeftRoom() {0}", other.NickName); // seen when other disconnects

        // Readiness is checked again after removal, because the player who left may have been the
        // only one not yet ready.
        PlayerUtility.RemovePlayer(other.UserId);
        OnPlayerReady();
    }
    /// <summary>
    /// Called when a player or spectator joins a room. Creates a new build player instance.
    /// </summary>
    public override void OnJoinedRoom()
    {
        //Check to see if there is any existing player prefab. This can happen is a player gets disconnected and is trying to connect back.
        // If this is the case then destroy the Player instance and send in a new one otherwise they will be soft locked.
        if (BuildPlayerManager.LocalPlayerInstance != null)
        {
            // The stale instance is removed first, so the rejoining client never owns two build
            // players.
            PhotonNetwork.Destroy(BuildPlayerManager.LocalPlayerInstance.gameObject);
        }

        Debug.Log("OnJoinedRoom() was called. Creating new player instance.");
        // PUN instantiates by prefab name, so the prefab must be reachable through PUN's prefab
        // pool, by default a Resources folder.
        PhotonNetwork.Instantiate(_buildPlayerPrefab.name, Vector3.zero, Quaternion.identity, 0);
    }
    /// <summary>
    /// Called when the master client is switched. Checks the ready state again after a short delay.
    /// </summary>
    /// <param name="newMasterClient">The new player that will act as the master client</param>
    public override void OnMasterClientSwitched(Player newMasterClient)
    {
        Debug.LogFormat("Master client switched. New master is: {0}", newMasterClient.NickName);

        // LoadRaceLevel only acts on the master client, so the new master has to run the ready
        // check itself. The 1 second delay comes first.
        LeanTween.delayedCall(1.0f, OnPlayerReady);
    }
    #endregion

    #region MonoBehaviour Callbacks

    /// <summary>
    /// Setup all the class variables and initialized them to their default values.
    /// 
    /// </summary>
    void Awake()
    {
        Instance = this;

        int[][] initialIndices = null;

        // In offline mode the random picks are stored in "RandomItems" on the room, so later reads
        // see the same indices as the online path.
        if (PhotonNetwork.OfflineMode)
        {
            initialIndices = _propertyPool.GetRandomIndices();

            var myRoom = PhotonNetwork.CurrentRoom;
            ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
            hash.Add("RandomItems", initialIndices);
            myRoom.SetCustomProperties(hash);
        }
        else
        {
            // Online, the room's existing "RandomItems" are reused, so every client builds from
            // the same options.
            initialIndices = GetRandomItemIndices();
        }

        _availableProperties = _propertyPool.GetAvailableProperties(initialIndices);

        // Each category defaults to the last option in its array. All seven categories must be
        // present, or the lookup throws KeyNotFoundException.
        _selectedProperties = new Dictionary<BuildingManager.PartCategory, BoatPropertiesSO>
        {
            { BuildingManager.PartCategory.Hull, _availableProperties[BuildingManager.PartCategory.Hull][^1] },
			{ BuildingManager.PartCategory.HullFaring, _availableProperties[BuildingManager.PartCategory.HullFaring][^1] },
			{ BuildingManager.PartCategory.HullMaterial, _availableProperties[BuildingManager.PartCategory.HullMaterial][^1] },
			{ BuildingManager.PartCategory.Foil, _availableProperties[BuildingManager.PartCategory.Foil][^1] },
			{ BuildingManager.PartCategory.Motorization, _availableProperties[BuildingManager.PartCategory.Motorization][^1] },
			{ BuildingManager.PartCategory.Propeller, _availableProperties[BuildingManager.PartCategory.Propeller][^1] },
			{ BuildingManager.PartCategory.BatteryPack, _availableProperties[BuildingManager.PartCategory.BatteryPack][^1] }
		};

        if (PhotonNetwork.InRoom)
        {
            // Overrides the inspector value. "BuildTime" must be stored as an int, because a
            // missing key or another type makes this cast throw.
            _buildTime = (int)PhotonNetwork.CurrentRoom.CustomProperties["BuildTime"];
            // OnJoinedRoom doesn't fire for a room joined before this scene loaded, so the build
            // player is created here in that case.
            PhotonNetwork.Instantiate(_buildPlayerPrefab.name, Vector3.zero, Quaternion.identity, 0);
        }

        //Enable the "finished" button if a player is building, otherwise leave it disabled. Also makes sure the correct panel is activate when the BuildScene is loaded in.
        if (!PhotonNetwork.InRoom || PlayerModeExtension.IsPlayer(PhotonNetwork.LocalPlayer))
        {
            _playerMenu.SetActive(true);
            _spectatorMenu.SetActive(false);
        }
        else
        {
            _playerMenu.SetActive(false);
            _spectatorMenu.SetActive(true);
        }

        // Shown before any change, so the display starts out reflecting the default parts.
        _budgetDisplay.text = $"{GetRemainingBudget()}{Currency}";

        // The defaults are pushed at once, so other clients see a full selection even if the
        // player never changes a part.
        ApplyPropertiesToPlayer();
    }

    private void Start()
    {
        InfoCard.Instance.ShowOverview();

        if (_music != null && AudioManager.Instance != null)
        {
            AudioManager.PlayMusic(_music);
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Gets the amount of the remaining balance to buy boat parts to build a boat.
    /// </summary>
    public int GetRemainingBudget()
    {
        // Example: 1000 minus seven parts at 120 each gives 160, shown as "160€". The result can
        // go negative.
        int remainingBudget = _initialBudget;
        foreach (BoatPropertiesSO part in _selectedProperties.Values)
        {
            remainingBudget -= part.Price;
        }
        return remainingBudget;
    }

    /// <summary>
    /// Sets the property of a specific part category.
    /// </summary>
    /// <param name="category">The building part.</param>
    /// <param name="property">The new property</param>
    public void SetProperty(BuildingManager.PartCategory category, BoatPropertiesSO property)
    {
        // The selection and the display update even when over budget. The network properties are
        // not updated then, so they keep the last within-budget selection.
        _selectedProperties[category] = property;
        int remainingBudget = GetRemainingBudget();
        _budgetDisplay.text = $"{remainingBudget}{Currency}";
        if (remainingBudget < 0)
        {
            Debug.LogError("Remaining budget is negative. Check configuration!");
            return;
        }
        ApplyPropertiesToPlayer();
    }

    /// <summary>
    /// Applies the Boat Preview properties to the current player so that the main scene can use them to construct a boat.
    /// </summary>
    public void ApplyPropertiesToPlayer()
    {
        Hashtable hashtable = new Hashtable();
        foreach(KeyValuePair<BuildingManager.PartCategory, BoatPropertiesSO> kvp in _selectedProperties)
        {
            // Key is the category name and value is the index in that category's array. A value
            // not in the array is sent as -1.
            hashtable[kvp.Key.ToString()] = Array.IndexOf(_availableProperties[kvp.Key], kvp.Value);
        }

        // Photon merges custom properties, so this leaves other keys such as the color index in
        // place.
        PlayerUtility.GetLocalPlayer().SetCustomProperties(hashtable);
    }

    /// <summary>
    /// Start the the start race sequence for all players.
    /// </summary>
    public void StartRace()
    {
        LoadRaceLevel();
    }

    public BoatPropertiesSO GetSelectedProperty(BuildingManager.PartCategory category)
    {
        return _selectedProperties[category];
    }

    /// <summary>
    /// Gets an array of the available properties for a specific category.
    /// </summary>
    /// <param name="category">The part category</param>
    /// <returns>An array of the available properties for the category.</returns>
    public BoatPropertiesSO[] GetPropertiesOfCategory(BuildingManager.PartCategory category)
    {
        return _availableProperties[category];
    }

    public Dictionary<BuildingManager.PartCategory, BoatPropertiesSO[]> GetAvailableProperties()
    {
        return _availableProperties;
    }

    public int GetHighestTierOfCategory(BuildingManager.PartCategory category)
    {
        return _propertyPool.GetHighestTierOfCategory(category);
    }

    /// <summary>
    /// Calls the check for when a player has indicated they are ready to race. if all players are ready in the room 
    /// then the race sequence will be started.
    /// </summary>
    public void OnPlayerReady()
    {
        //When other players disconnect from the room the master client is called to see if the game is ready to race.
        //This check makes sure that the players are actually building before they can start the Race Scene and prevents premature checks.
        if (!_isBuildInProgress)
        {
            return;
        }

        bool allPlayersAreReady = true;

        // Counts every object tagged "Player". The race can't start until at least as many exist
        // as players in the room.
        GameObject[] netPlayers = GameObject.FindGameObjectsWithTag("Player");

        if (netPlayers.Length < PhotonNetwork.CurrentRoom.PlayerCount)
        {
            Debug.Log("Ready state is not considered, as not all players are present");
            return;
        }

        foreach (GameObject player in netPlayers)
        {
            BuildPlayerManager buildPlayer = player.GetComponent<BuildPlayerManager>();
            // Tagged objects without a BuildPlayerManager don't block the start.
            if (buildPlayer != null)
            {
                if (!buildPlayer.Ready)
                {
                    allPlayersAreReady = false;
                }
            }
        }

        if (allPlayersAreReady)
        {
            Debug.Log("Everyone is ready!");
            // Any client can reach this, but only the master client actually loads the race.
            StartRace();
        }
    }

    /// <summary>
    /// Sends the final ready state of the player when they have selected if they are ready or done building.
    /// </summary>
    /// <param name="ready">The current ready state of the player</param>
    public void SetLocalPlayerReady(bool ready)
    {
        // LocalPlayerInstance must already be spawned, or this throws.
        BuildPlayerManager.LocalPlayerInstance.SendReadyState(ready);
    }

    /// <summary>
    /// Starts a countdown (using the buildtime property of the BuildingManager class) of the total build time.
    /// </summary>
    internal void StartCountDown()
    {
        Debug.Log("Starting build countdown with value: " + _buildTime);
        foreach (BuildTimer timer in _timers)
        {
            // Only timers in active panels start. A timer in the hidden player or spectator panel
            // is skipped.
            if (timer.isActiveAndEnabled)
                timer.StartCountdown(_buildTime);
        }
    }


    /// <summary>
    /// Leaves the connection and load the main menu scene.
    /// </summary>
    public void LeaveRoom()
    {
        _leaving = true;
        PhotonNetwork.LeaveRoom();
    }

    /// <summary>
    /// Initialized the build phase for all players to build their boats.
    /// </summary>
    public void StartBuild()
    {
        //This makes sure that clients have the latest version of room leader (player number = 1)
        PlayerNumbering.instance.RefreshData();

        LoadingScreen.Instance.FadeOut();
        StartCountDown();

        // Must be set before the check below, which otherwise returns immediately.
        _isBuildInProgress = true;

        OnPlayerReady(); //Check to see if we are already ready (possible if a player did all the building during countdown)
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Returns the room's shared "RandomItems" if present. Otherwise it returns seven lists that
    /// each pick indices 0, 1 and 2.
    /// </summary>
    private int[][] GetRandomItemIndices()
    {
        int[][] initialIndices = null;
        object indices;
        // TryGetValue avoids a throw when the key has not been set yet.
        if (PhotonNetwork.InRoom && PhotonNetwork.CurrentRoom.CustomProperties.TryGetValue("RandomItems", out indices))
        {
            //Already set for the room, keep them as they are
            initialIndices = (int[][])indices;
        }
        else
        {
            //Initial selection
            initialIndices = new[]
            {
                    new[]{0,1,2},
					new[]{0,1,2},
					new[]{0,1,2},
					new[]{0,1,2},
					new[]{0,1,2},
					new[]{0,1,2},
					new[]{0,1,2},
				};

        }

        return initialIndices;
    }
    
    /// <summary>
    /// Loads the race scene of the selected course and shows its loading message to all players.
    /// </summary>
    void LoadRaceLevel()
    {
        if (PhotonNetwork.IsMasterClient)
        {
            Debug.Log("Loading Race scene");
            
            // "Courses" holds scene names indexed by "CourseNr". If the property is not a string
            // array, the as-cast yields null and the indexing below throws.
            string[] loadingScenesProperty = PhotonNetwork.CurrentRoom.CustomProperties["Courses"] as string[];

            int courseNr = (int)PhotonNetwork.CurrentRoom.CustomProperties["CourseNr"];

            //Set initial values for all players so they are ready to display values
            GameManager.RecalculatePlayerNumbers();
            GameManager.SetInitialPlaces();

            //Load the scene
            LoadingScreen.Instance.FadeInAndLoadWithSceneMessage(loadingScenesProperty[courseNr]);

            //Display the course description on the loading screen if the loader can get a message for the scene
            BuildPlayerManager.LocalPlayerInstance.ShowLoadingScreenToAll(LoadingScreen.Instance.SceneHelper.GetLoadingMessage(loadingScenesProperty[courseNr]));
        }
    }

    #endregion
}
