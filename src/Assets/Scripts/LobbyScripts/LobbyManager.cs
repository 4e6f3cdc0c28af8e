/*
 * Runs the lobby scene: it keeps the list of player entries, decides whether the start button is
 * usable, and moves everyone from the lobby to the boat-building scene. LobbyPlayerManager objects
 * register themselves through RegisterPlayerInstance, and their ready and role changes call back
 * into UpdateReadyState and CheckIfEveryoneIsSpectator, which recompute the two flags from that
 * list. Photon callbacks keep the list, the host labels and those flags current as players join,
 * leave or change mode. On start, a joining client whose role is already over the room's limit is
 * switched to the other role and asked whether to stay or leave.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class LobbyManager : MonoBehaviourPunCallbacks
{
    #region Public Fields

    [Tooltip("The prefab to use for representing the player")] [SerializeField]
    GameObject _playerPrefab;

    [SerializeField] Transform _playerParent;

    [SerializeField] LobbyMenu _menu;

    [SerializeField] GameObject _spectatorOptionPopup, _playerOptionPopup, _forceStartPopup;

    [SerializeField] PlayerPropertySelector[] _propertySelectors;
    #endregion


    #region Private Fields
    /// <summary>
    /// Entries registered by each LobbyPlayerManager.Start; an entry is removed when its owner
    /// leaves the room.
    /// </summary>
    List<LobbyPlayerManager> _players;

    bool _isEveryoneSpectator = false;
    /// <summary>
    /// Recomputed by UpdateReadyState; TryStartGame reads it to decide whether to warn before
    /// starting.
    /// </summary>
    bool _isEveryoneReady = false; 
    
    #endregion


    #region Public Fields
    /// <summary>
    /// Set in Awake so that player entries can reach the manager from their own Start.
    /// </summary>
    public static LobbyManager Instance;
    #endregion


    #region MonoBehaviourPunCallbacks Callbacks
    /// <summary>
    /// Called when the local player left the room. We need to load the launcher scene.
    /// </summary>
    public override void OnLeftRoom()
    {
        SceneManager.LoadScene("Main Menu scene");
    }

    public override void OnPlayerEnteredRoom(Player other)
    {
        Debug.Log("LobbyManager/OnPlayerEnteredRoom: UserId: " + other.UserId + ", Nickname: " + other.NickName + ", Role: " + ((other.IsPlayer()) ? "Player" : "Spectator"));

        if (PhotonNetwork.IsMasterClient)
        {
            // The start button only needs one player in the room, either the newcomer or the host
            // itself.
            if (other.IsPlayer() || PhotonNetwork.LocalPlayer.IsPlayer())
            {
                _menu.SetStartButtonInteraction(true);
            }
        }
    }

    /// <summary>
    /// Called when a Photon Player got disconnected. We need to handle changing master client in this case by updating host text and UI.
    /// </summary>
    /// <param name="other"></param>
    public override void OnPlayerLeftRoom(Player other)
    {
        Debug.LogFormat("OnPlayerLeftRoom() {0}", other.NickName); // seen when other disconnects

        // The list is pruned first so that the host labels and the ready state are rebuilt without
        // the departed entry.
        RemovePlayerFromList(other);
        // The leaver may have been the host, so every entry's name tag and kick button are
        // refreshed.
        UpdateHost();
        UpdateReadyState();

        if (PhotonNetwork.IsMasterClient)
        {
            CheckIfEveryoneIsSpectator();
        }
    }

    public override void OnMasterClientSwitched(Player newMasterClient)
    {
        if (PhotonNetwork.IsMasterClient)
        {
            // The new host sets the room to close at once when empty, and then every client
            // disconnects, so the lobby does not outlive its host.
            PhotonNetwork.CurrentRoom.EmptyRoomTtl = 0;
        }
        PhotonNetwork.Disconnect();
    }
    #endregion


    #region Public Methods
    public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
    {
        if (targetPlayer == PhotonNetwork.LocalPlayer && changedProps.TryGetValue(PlayerModeExtension.MODE_STRING, out object roleObject))
        {
            _menu.UpdateRoleTo(roleObject.ToString());
        }
        // Only the host controls the start button, so only the host rechecks it when anyone's mode
        // changes.
        if (PhotonNetwork.IsMasterClient && changedProps.ContainsKey(PlayerModeExtension.MODE_STRING))
        {
            CheckIfEveryoneIsSpectator();
        }
    }

    public void LeaveRoom()
    {
        if (PhotonNetwork.IsMasterClient)
        {
            // Zeroing both time-to-live values stops the room from being kept open after the host
            // has left.
            PhotonNetwork.CurrentRoom.PlayerTtl = 0;
            PhotonNetwork.CurrentRoom.EmptyRoomTtl = 0;
        }
        PhotonNetwork.Destroy(LobbyPlayerManager.LocalPlayerInstance.gameObject);

        // The disconnect waits until the fade has finished, so the loading screen covers the
        // leave.
        LoadingScreen.Instance.FadeIn("Leaving lobby").setOnComplete(() => PhotonNetwork.Disconnect());
    }

    public void KickPlayer(Player player)
    {
        PhotonNetwork.CloseConnection(player);
    }

    public void TryStartGame()
    {
        _isEveryoneSpectator = true;
        foreach (LobbyPlayerManager player in _players)
        {
            if (player.photonView.Owner.IsPlayer())
            {
                _isEveryoneSpectator = false;
                break;
            }
        }
        if (!_isEveryoneReady)
        {
            // The warning's confirm callback calls StartGame, so the host can start even when some
            // players are not ready.
            MenuPopup.Instance.Show("Warning", "Some players are not ready yet. Do you want to start the game anyways?", null, () => StartGame());
        }
        else
        {
            StartGame();
        }

    }

    public void StartGame()
    {        
        ApplyProperties();

        // Closing and hiding the room keeps anyone from joining once the game starts.
        PhotonNetwork.CurrentRoom.IsOpen = false;
        PhotonNetwork.CurrentRoom.IsVisible = false;
        int playerCount = 0;
        // Only player-mode owners are counted; with 3 players and 2 spectators the count is 3.
        foreach(LobbyPlayerManager lm in _players)
        {
            if (lm.photonView.Owner.IsPlayer())
            {
                playerCount += 1;
            }
        }
        PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { "StartingPlayerCount", playerCount } });
        GameManager.DesiredPlayerCount = playerCount;
        // The other clients get the loading screen by RPC, and then this client fades in and loads
        // the scene itself.
        LobbyPlayerManager.LocalPlayerInstance.ShowLoadingScreenToAll("Get ready to build your boat");
        LoadingScreen.Instance.FadeInAndLoad("Building shop scene", "Get ready to build your boat");
    }

    public void ApplyProperties()
    {
        foreach(PlayerPropertySelector playerPropertySelector in _propertySelectors)
        {
            playerPropertySelector.Apply();
        }
    }

    public void RegisterPlayerInstance(LobbyPlayerManager player)
    {
        _players.Add(player);
        player.transform.SetParent(_playerParent);
        // SetParent keeps the world transform by default, which can change the local scale, so it
        // is reset to one.
        player.transform.localScale = Vector3.one;
    }

    public void SetLocalPlayerModeToSpectator()
    {
        PhotonNetwork.LocalPlayer.SetToSpectator();
        CheckIfEveryoneIsSpectator();
        UpdateReadyState();
        LobbyPlayerManager.LocalPlayerInstance.UpdateRoleForAllTo(PlayerModeExtension.SPECTATOR_STRING);
        _menu.UpdateRoleTo(PlayerModeExtension.SPECTATOR_STRING);
    }

    public void CheckIfEveryoneIsSpectator()
    {
        _isEveryoneSpectator = true;
        foreach (LobbyPlayerManager player in _players)
        {
            if (player.photonView.Owner.IsPlayer())
            {
                _isEveryoneSpectator = false;
                break;
            }
        }
        // The button is usable when at least one entry's owner is a player; an empty list leaves
        // it disabled.
        _menu.SetStartButtonInteraction(!_isEveryoneSpectator);
    }

    public void SetLocalPlayerModeToPlayer()
    {
        PhotonNetwork.LocalPlayer.SetToPlayer();
        UpdateReadyState();
        LobbyPlayerManager.LocalPlayerInstance.UpdateRoleForAllTo(PlayerModeExtension.PLAYER_STRING);
        _menu.UpdateRoleTo(PlayerModeExtension.PLAYER_STRING);
    }

    public void SetReadyState(bool ready)
    {
        if (ready) ApplyProperties();
        LobbyPlayerManager.LocalPlayerInstance.SendReadyState(ready);
    }

    public void UpdateReadyState()
    {
        // Starts as true and is cleared by any entry that is not ready, so an empty list counts as
        // all ready.
        _isEveryoneReady = true;
        foreach (LobbyPlayerManager player in _players)
        {
            if (!player.Ready)
            {
                _isEveryoneReady = false;
            }
        }
    }

    # endregion

    #region Private Methods
    void Awake()
    {
        Instance = this;

        _spectatorOptionPopup.SetActive(false);
        _playerOptionPopup.SetActive(false);

        // Created here, before any entry's Start can call RegisterPlayerInstance.
        _players = new List<LobbyPlayerManager>();
    }
    void Start()
    {
        LoadingScreen.Instance.FadeOut();

        if (this._playerPrefab == null)
        {
            Debug.LogError("<Color=Red><a>Missing</a></Color> playerPrefab Reference. Please set it up in GameObject 'Game Manager'", this);
            return;
        }

        // An entry is only created when none exists for this client, so it is never spawned twice.
        if (LobbyPlayerManager.LocalPlayerInstance == null)
        {
            PhotonNetwork.Instantiate(this._playerPrefab.name, _playerParent.position, _playerParent.rotation, 0);
        }

        int playerCount = 0;
        int spectatorCount = 0;
        _isEveryoneSpectator = true;
        foreach (Photon.Realtime.Player player in PhotonNetwork.PlayerList)
        {
            if (player.IsPlayer())
            {
                _isEveryoneSpectator = false;
                playerCount++;
            }            
            else if (player.IsSpectator())
            {
                spectatorCount++;
            }
        }
        if (_isEveryoneSpectator)
            _menu.SetStartButtonInteraction(false);

        // The count includes the local player, so with MaxPlayers 4 the popup appears once there
        // are 5 players.
        if (PhotonNetwork.LocalPlayer.IsPlayer() && (int) PhotonNetwork.CurrentRoom.CustomProperties["MaxPlayers"] < playerCount)
        {
            Debug.Log(string.Format("There are already {0} players in the lobby. Allowed number is {1}", playerCount, (int)PhotonNetwork.CurrentRoom.CustomProperties["MaxPlayers"]));
            ShowSpectatorOptionPopup();
        }
        else if (PhotonNetwork.LocalPlayer.IsSpectator() && (int)PhotonNetwork.CurrentRoom.CustomProperties["MaxSpectators"] < spectatorCount)
        {
            Debug.Log(string.Format("There are already {0} players in the lobby. Allowed number is {1}", spectatorCount, (int)PhotonNetwork.CurrentRoom.CustomProperties["MaxSpectators"]));
            ShowPlayerOptionPopup();
        }
    }

    void RemovePlayerFromList(Player player)
    {
        for (int i = 0; i < _players.Count; i++)
        {
            // Only the first entry that is either destroyed or owned by the leaver is removed.
            if (_players[i] == null || _players[i].photonView.Owner == player)
            {
                _players.RemoveAt(i);
                return;
            }
        }
    }

    void UpdateHost()
    {
        _menu.UpdateHost();
        for (int i = 0; i < _players.Count; i++)
        {
            _players[i].UpdateNameDisplay();
            _players[i].UpdateControls();
        }
    }

    void ShowSpectatorOptionPopup()
    {
        // The role is switched before asking; confirming updates only the local entry's icon, and
        // "Leave" calls LeaveRoom.
        SetLocalPlayerModeToSpectator();
        MenuPopup.Instance.Show("Warning", "There are too many players in this game. Do you want to join as a spectator?", null, () => LobbyPlayerManager.LocalPlayerInstance.UpdateRoleTo(PlayerModeExtension.SPECTATOR_STRING), "Leave", LeaveRoom);
    }

    void ShowPlayerOptionPopup()
    {
        SetLocalPlayerModeToPlayer();
        MenuPopup.Instance.Show("Warning", "There are too many spectators in this game. Do you want to join as a player?", null, () => LobbyPlayerManager.LocalPlayerInstance.UpdateRoleTo(PlayerModeExtension.PLAYER_STRING), "Leave", LeaveRoom);
    }
    #endregion
}
