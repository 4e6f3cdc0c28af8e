/*
 * Runs the boat-building scene. It keeps the chosen part for each category, derives the remaining
 * budget from their prices, and publishes the chosen tiers as Photon player custom properties. It
 * also checks whether everyone is ready and has the master client load the race course. Awake
 * reads the boat's current parts and the room's build time, spawns the networked build player, and
 * picks the player or spectator menu. The Photon callbacks handle leaving, dropped connections and
 * player changes.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Pun.UtilityScripts;
using Photon.Realtime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BuildingManager : MonoBehaviourPunCallbacks
{
    [SerializeField]
    [Tooltip("The amount of money the players have to build their boats.")]
    private int _initialBudget = 1000;
    [SerializeField]
    private string _currency = "€";
    [SerializeField]
    BoatBuilder _boat;
    [SerializeField]
    [Tooltip("The amount of time (in seconds) the players have to build their boats.")]
    private float _buildTime = 180;

    public BoatBuilder Boat => _boat;

    [SerializeField]
    private GameObject _playerMenu;
    [SerializeField]
    private GameObject _spectatorMenu;
    [SerializeField]
    private TMPro.TMP_Text _budgetDisplay;
    [SerializeField]
    private GameObject _buildPlayerPrefab;
    public float BuildTime => _buildTime;
    public string Currency => _currency;

    [SerializeField]
    private BuildTimer[] _timers;

    [SerializeField]
    private AudioClip _music;

    /// <summary>
    /// Set in Awake, so the most recently awakened BuildingManager is the one that other code
    /// reaches.
    /// </summary>
    public static BuildingManager Instance;

    /// <summary>
    /// Holds one entry for each PartCategory, all filled in Awake. The budget and the published
    /// properties are built from every entry.
    /// </summary>
    Dictionary<PartCategory, BoatProperty> _selectedProperties;

    /// <summary>
    /// Set only by LeaveRoom, so OnLeftRoom and OnDisconnected can tell a chosen exit from a lost
    /// connection.
    /// </summary>
    bool _leaving = false;

    public enum PartCategory
    {
        /// <summary>
        /// Each enum name becomes a custom property key in ApplyPropertiesToPlayer, so renaming a
        /// value changes the key other clients see.
        /// </summary>
        Hull = 0, HullFaring, HullMaterial, Foil, Motorization, Propeller, BatteryPack
    }

    public override void OnLeftRoom()
    {
        if (_leaving)
        {
            _leaving = false;
            SceneManager.LoadScene("Main Menu scene");
        }
    }

    public override void OnDisconnected(DisconnectCause cause)
    {
        if (!_leaving)
        {
            // An unplanned drop gets one reconnect-and-rejoin attempt after 2 seconds. The result
            // is logged and not retried here.
            LeanTween.delayedCall(2f, () => {
                bool rejoined = PhotonNetwork.ReconnectAndRejoin();
                Debug.Log(string.Format("Rejoining the room with result [{0}]", rejoined));
            });
        }
    }

    public override void OnPlayerEnteredRoom(Player other)
    {
        Debug.LogFormat("OnPlayerEnteredRoom() {0}", other.NickName); // not seen if you're the player connecting


        if (PhotonNetwork.IsMasterClient)
        {
            Debug.LogFormat("OnPlayerEnteredRoom IsMasterClient {0}", PhotonNetwork.IsMasterClient); // called before OnPlayerLeftRoom
        }
    }
    #region Photon Callbacks

    public override void OnPlayerLeftRoom(Player other)
    {
        Debug.LogFormat("OnPlayerLeftRoom() {0}", other.NickName); // seen when other disconnects

        // The player who left may have been the only one not ready, so the ready check runs again.
        OnPlayerReady();
    }

    public override void OnJoinedRoom()
    {
        if (BuildPlayerManager.LocalPlayerInstance != null)
        {
            // Removes an earlier local build player before a rejoin spawns a new one, so this
            // client keeps only one.
            PhotonNetwork.Destroy(BuildPlayerManager.LocalPlayerInstance.gameObject);
        }
        Debug.Log("OnJoinedRoom() was called. Creating new player instance.");
        PhotonNetwork.Instantiate(_buildPlayerPrefab.name, Vector3.zero, Quaternion.identity, 0);
    }

    public override void OnMasterClientSwitched(Player newMasterClient)
    {
        if (PhotonNetwork.LocalPlayer == newMasterClient)
        {
            Debug.Log("Master client disconnected. Taking the role of master client.");
        }
    }
    #endregion

    private void Awake()
    {
        Instance = this;

        _selectedProperties = new Dictionary<PartCategory, BoatProperty>();
        _selectedProperties[PartCategory.Hull] = Boat.GetActivePropertyOfCategory(PartCategory.Hull);
        _selectedProperties[PartCategory.HullFaring] = Boat.GetActivePropertyOfCategory(PartCategory.HullFaring);
        _selectedProperties[PartCategory.HullMaterial] = Boat.GetActivePropertyOfCategory(PartCategory.HullMaterial);
        _selectedProperties[PartCategory.Foil] = Boat.GetActivePropertyOfCategory(PartCategory.Foil);
        _selectedProperties[PartCategory.Motorization] = Boat.GetActivePropertyOfCategory(PartCategory.Motorization);
        _selectedProperties[PartCategory.Propeller] = Boat.GetActivePropertyOfCategory(PartCategory.Propeller);
        _selectedProperties[PartCategory.BatteryPack] = Boat.GetActivePropertyOfCategory(PartCategory.BatteryPack);

        if (PhotonNetwork.InRoom)
        {
            // The room's "BuildTime" property must be stored as an int, or this cast throws.
            _buildTime = (int)PhotonNetwork.CurrentRoom.CustomProperties["BuildTime"];
            PhotonNetwork.Instantiate(_buildPlayerPrefab.name, Vector3.zero, Quaternion.identity, 0);
        }

        // Offline play counts as a player, so the building menu is shown.
        if (!PhotonNetwork.InRoom || PlayerUtility.GetLocalPlayer().IsPlayer())
        {
            _playerMenu.SetActive(true);
            _spectatorMenu.SetActive(false);
        } else { 
            _playerMenu.SetActive(false);
            _spectatorMenu.SetActive(true);
        }


        _budgetDisplay.text = $"{GetRemainingBudget()}{Currency}";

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


    public int GetRemainingBudget()
    {
        // Example: a budget of 1000 with parts priced 300, 200 and 100 and the rest free leaves
        // 400.
        int remainingBudget = _initialBudget;

        foreach (BoatProperty part in _selectedProperties.Values)
        {
            remainingBudget -= part.Price;
        }

        return remainingBudget;
    }

    public void SetProperty(PartCategory category, BoatProperty property)
    {
        _selectedProperties[category] = property;
        int remainingBudget = GetRemainingBudget();
        _budgetDisplay.text = $"{remainingBudget}{Currency}";

        // With a negative budget the selection stays stored and shown in the display, but it is
        // not published to the other clients.
        if (remainingBudget < 0)
        {
            Debug.LogError("Remaining budget is negative. Check configuration!");
            return;
        }

        ApplyPropertiesToPlayer();
    }

    public void ApplyPropertiesToPlayer()
    {
        ExitGames.Client.Photon.Hashtable setProperties = new ExitGames.Client.Photon.Hashtable();
        foreach (KeyValuePair<PartCategory, BoatProperty> item in _selectedProperties)
        {
            // For example, the key "Hull" gets the selected hull's Tier.
            setProperties[item.Key.ToString()] = item.Value.Tier;
        }

        PlayerUtility.GetLocalPlayer().SetCustomProperties(setProperties);
        Debug.Log("Player properties were applied");
    }

    public void StartRace()
    {
        LoadRaceLevel();
    }

    public BoatProperty GetSelectedProperty(PartCategory category)
    {
        return _selectedProperties[category];
    }

    public void OnPlayerReady()
    {
        bool everyoneIsReady = true;
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        // Fewer tagged objects than room members means some build players have not spawned yet, so
        // the race is not started.
        if (players.Length < PhotonNetwork.CurrentRoom.PlayerCount)
        {
            Debug.Log("Ready state is not considered, as not all players are present");
            return;
        }

        foreach (GameObject p in players)
        {
            BuildPlayerManager player = p.GetComponent<BuildPlayerManager>();
            // Tagged objects without a BuildPlayerManager are skipped and do not block the start.
            if (player != null && player.Ready == false)
            {
                everyoneIsReady = false;
            }
        }


        if (everyoneIsReady)
        {
            Debug.Log("Everyone is ready!");
            // Every client that sees everyone ready gets here, but LoadRaceLevel acts only on the
            // master client.
            StartRace();
        }
    }

    public void SetLocalPlayerReady(bool ready)
    {
        BuildPlayerManager.LocalPlayerInstance.SendReadyState(ready);
    }

    internal void StartCountDown()
    {
        foreach (BuildTimer timer in _timers)
        {
            // Inactive or disabled timers are not started.
            if (timer.isActiveAndEnabled)
            {
                timer.StartCountdown(_buildTime);
            }
        }
    }

    public void LeaveRoom()
    {
        _leaving = true;
        PhotonNetwork.LeaveRoom();
    }

    public void StartBuild()
    {

        PlayerNumbering.instance.RefreshData();
        LoadingScreen.Instance.FadeOut();
        StartCountDown();
    }

    private void LoadRaceLevel()
    {
        if (PhotonNetwork.IsMasterClient)
        {
            Debug.Log("Loading Race scene");
            string[] courses = PhotonNetwork.CurrentRoom.CustomProperties["Courses"] as string[];
            // "CourseNr" must be a valid index into the "Courses" array stored in the room
            // properties.
            int courseIndex = (int)PhotonNetwork.CurrentRoom.CustomProperties["CourseNr"];

            GameManager.RecalculatePlayerNumbers();

            LoadingScreen.Instance.FadeInAndLoadWithSceneMessage(courses[courseIndex]);
            // The master fades into the course locally and asks every client to show the same
            // loading message.
            BuildPlayerManager.LocalPlayerInstance.ShowLoadingScreenToAll(LoadingScreen.Instance.SceneHelper.GetLoadingMessage(courses[courseIndex]));
        }
    }
}
