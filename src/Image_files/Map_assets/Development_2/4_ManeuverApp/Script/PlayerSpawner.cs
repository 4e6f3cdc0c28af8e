/*
 * Places the local participant and the bots at spawn points held as children of this object.
 * SpawnPlayers runs once and takes one of three routes. Outside a room it instantiates the offline
 * prefab and bots locally. In Photon offline mode it network-instantiates the player prefab and
 * spawns bots. In an online room a player or spectator appears after half a second, and only the
 * master client spawns bots. RefreshPoints has to run first so the point list matches the
 * children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SceneManagerHelper = Photon.Pun.SceneManagerHelper;
using Photon.Realtime;
using Photon.Pun;
using Photon.Pun.UtilityScripts;

public class PlayerSpawner : MonoBehaviour
{
    [SerializeField] private List<Transform> _playerPoints;
    [SerializeField] private Transform _spectatorPoint;
    [SerializeField] private GameObject _offlinePlayerPrefab;
    [SerializeField] private SpawnData _spawnData;
    private List<GameObject> _botInstances = new List<GameObject>();

    /// <summary>
    /// Set by the first SpawnPlayers call; any later call only logs a stack trace and returns.
    /// </summary>
    bool hasSpawned = false;
    
    public void RefreshPoints()
    {
        // Inspector entries are replaced by the direct children in hierarchy order, so point index
        // i is child i.
        _playerPoints.Clear();
        foreach (Transform t in transform)
        {
            _playerPoints.Add(t);
        }
    }

    public void SpawnPlayers()
    {
        if (hasSpawned)
        {
            Debug.Log($"PlayerSpawner/SpawnPlayers: Trying to spawn player for multiple times at:\n{Environment.StackTrace}");
            return;
        }
        hasSpawned = true;
        Debug.Log($"PlayerSpawner/SpawnPlayers: [{SceneManagerHelper.ActiveSceneName}] Spawning players...");
        
        if(!PhotonNetwork.InRoom)
        {
            int place = PlayerUtility.GetLocalPlayer().GetPlace();
            // A place of -1 falls back to point 0.
            if (place == -1) place = 0;
            Debug.Log("PlayerSpawner/SpawnPlayers: Player place: " + place);
            Transform playerPosition = GetPlayerSpawnPoint(place);

            GameObject localPlayer = Instantiate(_offlinePlayerPrefab, playerPosition.position, playerPosition.rotation);


            SpawnBots();
            return;
        }

        if(PhotonNetwork.OfflineMode)
        {
            //instantiate a new version of the player for offline
            int place = PlayerUtility.GetLocalPlayer().GetPlace();
            if (place == -1) place = 0;
            Debug.Log("PlayerSpawner/SpawnPlayers: Player place: " + place);
            Transform playerPosition = GetPlayerSpawnPoint(place);

            GameObject localPlayer = PhotonNetwork.Instantiate(_spawnData.GetPlayerPrefab().name, playerPosition.position, playerPosition.rotation);

            // Ties the new boat to the local user's ID.
            localPlayer.GetComponent<BoatOwnerProperties>().Initialize(PlayerUtility.GetLocalPlayer().UserID);
            SpawnBots();
            return;
        }
        
        if (PlayerUtility.GetLocalPlayer().IsPlayer())
        {
            int playerNumber = PhotonNetwork.LocalPlayer.GetPlayerNumber();
            int place = PlayerUtility.GetLocalPlayer().GetPlace();

            // An assigned place wins over the Photon player number: place 3 uses point 3, while
            // place -1 falls back to the player number.
            if (place > -1)
            {
                playerNumber = place;
                Debug.Log("PlayerSpawner/SpawnPlayers: Place of local player is: " + playerNumber);
            }
            else
            {
                Debug.Log("PlayerSpawner/SpawnPlayers: Player number of local player is: " + playerNumber);
            }
            Transform playerPosition = GetPlayerSpawnPoint(playerNumber);
            // The spawn point is picked now, but instantiation waits 0.5 s through LeanTween.
            LeanTween.delayedCall(0.5f, () => {
                GameObject localPlayer = PhotonNetwork.Instantiate(_spawnData.GetPlayerPrefab().name, playerPosition.position, playerPosition.rotation);
                localPlayer.GetComponent<BoatOwnerProperties>().Initialize(PlayerUtility.GetLocalPlayer().UserID);
            }); 
            Debug.LogFormat("PlayerSpawner/SpawnPlayers: Instantiating LocalPlayer as Player");
        }
        else
        {
            Transform spectatorPosition = GetSpectatorSpawnPoint();
            LeanTween.delayedCall(0.5f, () => {
            GameObject spectator = Instantiate(_spawnData.spectatorPrefab, spectatorPosition.position, spectatorPosition.rotation);});
            Debug.LogFormat("PlayerSpawner/SpawnPlayers: Instantiating LocalPlayer as Spectator");
        }

        // Bots are created as room objects, so only the master client spawns them.
        if(PhotonNetwork.IsMasterClient)
        {
            SpawnBots();
        }
    }

    /// <summary>
    /// playerID must be a valid index into the point list built by RefreshPoints.
    /// </summary>
    public Transform GetPlayerSpawnPoint(int playerID)
    {
        return _playerPoints[playerID];
    }

    public int GetBotCount()
    {
        int botCount = 0;
        // Reads BotCount from the current room's custom properties and returns 0 when the key is
        // absent; a current room is required.
        if (PhotonNetwork.CurrentRoom.CustomProperties.TryGetValue("BotCount", out object value))
        {
            botCount = (int)value;
        }
        return botCount;
    }

    public Transform GetSpectatorSpawnPoint()
    {
        return _spectatorPoint;
    }

    private void SpawnBots()
    {
        List<Bot> bots = PlayerUtility.GetBots();
        Debug.Log("Spawning " + bots.Count + " bots.");
        
        for(int i=0;i<bots.Count;i++)
        {
            // Spectator bots get no boat; every other bot spawns at the point of its place.
            if (!bots[i].IsSpectator())
            {
                Transform botPosition = GetPlayerSpawnPoint(bots[i].GetPlace());
                // Connected clients create room-owned network objects. Otherwise a local copy gets
                // its PhotonView ID set by hand to the bot's list index.
                if (PhotonNetwork.IsConnected)
                {
                    GameObject botGO = PhotonNetwork.InstantiateRoomObject(_spawnData.botPrefab.name, botPosition.position, botPosition.rotation);
                    // The bot's user ID is appended to the object name to tell the copies apart.
                    botGO.name = botGO.name + " " + bots[i].UserID;
                    botGO.GetComponent<BoatOwnerProperties>().Initialize(bots[i].UserID);
                    _botInstances.Add(botGO);
                }
                else
                {
                    GameObject botGO = Instantiate(_spawnData.botPrefab, botPosition.position, botPosition.rotation);
                    botGO.name = botGO.name + " " + bots[i].UserID;
                    botGO.GetComponent<BoatOwnerProperties>().Initialize(bots[i].UserID);
                    botGO.GetPhotonView().ViewID = i;
                    _botInstances.Add(botGO);
                }
            }
        }
    }
}
