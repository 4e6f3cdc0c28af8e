// Stand-in for PUN 2's PhotonNetwork: the one local client of the in-process Photon server (PhotonServer).
// What the server answers reaches the client on the next frame, through the dispatch PUN runs in the frame loop
// (EngineLoop.FrameStarted); offline mode answers at once, as PUN does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        private enum ClientState
        {
            Disconnected,
            ConnectingToMaster,
            ConnectedToMaster,
            Joining,
            Joined,
            Leaving,
            Disconnecting,
        }

        private const short GameIdAlreadyExists = 32766;
        private const short GameFull = 32765;
        private const short GameClosed = 32764;
        private const short NoRandomMatchFound = 32760;
        private const short GameDoesNotExist = 32758;
        private const short JoinFailedWithRejoinerNotFound = 32748;

        private const int MaxViewIds = 1000;

        private static readonly List<object> CallbackTargets = new List<object>();

        /// <summary>What the server sent, delivered on the next FrameStarted.</summary>
        private static readonly List<Action> Incoming = new List<Action>();

        /// <summary>GameObjects made by Instantiate, destroyed when the client leaves the room.</summary>
        private static readonly List<GameObject> Instantiated = new List<GameObject>();

        private static readonly Dictionary<int, int> LastViewSubIds = new Dictionary<int, int>();

        private static ClientState _state;
        private static bool _offlineMode;
        private static Room _currentRoom;
        private static Player _localPlayer;
        private static string _lastRoomName;

        static PhotonNetwork()
        {
            EngineLoop.FrameStarted += Dispatch;
            EngineLoop.Reset += Clear;
            Clear();
        }

        public static string GameVersion { get; set; }

        public static bool AutomaticallySyncScene { get; set; }

        public static LoadBalancingClient NetworkingClient { get; private set; }

        public static Player LocalPlayer => _localPlayer;

        public static string NickName
        {
            get => _localPlayer.NickName;
            set => _localPlayer.NickName = value;
        }

        public static bool IsConnected => _offlineMode || _state != ClientState.Disconnected;

        public static bool InRoom => _offlineMode ? _currentRoom != null : _state == ClientState.Joined;

        public static Room CurrentRoom => _currentRoom;

        public static bool IsMasterClient => _offlineMode || (_currentRoom != null && _currentRoom.MasterClientId == _localPlayer.ActorNumber);

        /// <summary>The players of the current room by actor number; empty outside a room.</summary>
        public static Player[] PlayerList => _currentRoom == null
            ? new Player[0]
            : _currentRoom.Players.Values.OrderBy(p => p.ActorNumber).ToArray();

        /// <summary>The server's clock in seconds: here the engine's.</summary>
        public static double Time => UnityEngine.Time.time;

        internal static Player MasterClientOrNull => _offlineMode ? _localPlayer : _currentRoom?.MasterClient;

        /// <summary>
        /// Offline, the client plays alone: setting it raises OnConnectedToMaster at once, and rooms are local.
        /// Clearing it leaves the offline room.
        /// </summary>
        public static bool OfflineMode
        {
            get => _offlineMode;
            set
            {
                if (value == _offlineMode)
                {
                    return;
                }

                if (value && _state != ClientState.Disconnected)
                {
                    Debug.LogError("Can't start OFFLINE mode while connected!");
                    return;
                }

                if (value)
                {
                    _offlineMode = true;
                    _localPlayer.ActorNumber = -1;
                    Callback(c => c.OnConnectedToMaster());
                }
                else
                {
                    if (_currentRoom != null)
                    {
                        LeaveRoom();
                    }

                    _offlineMode = false;
                }
            }
        }

        public static bool ConnectUsingSettings()
        {
            if (_state != ClientState.Disconnected)
            {
                Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + _state);
                return false;
            }

            if (_offlineMode)
            {
                OfflineMode = false;
                Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline.");
            }

            // Authentication gives the client a user id, kept for later connections.
            _localPlayer.UserId = _localPlayer.UserId ?? PhotonServer.NewId();
            // Unlike PUN, no server settings, app id or GameVersion are read here, and OnConnected
            // is never raised. The client only waits for the next dispatch, where ReachMaster
            // raises OnConnectedToMaster.
            _state = ClientState.ConnectingToMaster;
            ReachMaster();
            return true;
        }

        public static void Disconnect()
        {
            if (_offlineMode)
            {
                if (_currentRoom != null)
                {
                    ExitRoom(false);
                }

                _offlineMode = false;
                Callback(c => c.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
                return;
            }

            if (_state == ClientState.Disconnected || _state == ClientState.Disconnecting)
            {
                return;
            }

            _state = ClientState.Disconnecting;
            Incoming.Add(Drop);
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null)
        {
            if (_offlineMode)
            {
                return EnterOfflineRoom(roomName ?? "offline room", roomOptions);
            }

            if (!AtMaster("CreateRoom"))
            {
                return false;
            }

            _state = ClientState.Joining;
            Incoming.Add(() =>
            {
                if (_state != ClientState.Joining)
                {
                    return;
                }

                Room room = PhotonServer.CreateRoom(roomName, roomOptions);
                if (room == null)
                {
                    _state = ClientState.ConnectedToMaster;
                    Callback(c => c.OnCreateRoomFailed(GameIdAlreadyExists, "A game with the specified id already exist."));
                    return;
                }

                // PUN raises OnCreatedRoom before OnJoinedRoom for the client that creates a room.
                // This stub raises only OnJoinedRoom, both here and in offline mode.
                EnterRoom(room, room.NewActorNumber());
            });
            return true;
        }

        public static bool JoinRoom(string roomName)
        {
            if (_offlineMode)
            {
                return EnterOfflineRoom(roomName, null);
            }

            if (!AtMaster("JoinRoom"))
            {
                return false;
            }

            if (string.IsNullOrEmpty(roomName))
            {
                Debug.LogError("JoinRoom failed. A roomname is required. If you don't know one, how will you join?");
                return false;
            }

            _state = ClientState.Joining;
            Incoming.Add(() =>
            {
                if (_state != ClientState.Joining)
                {
                    return;
                }

                Room room = PhotonServer.Find(roomName);
                if (room == null)
                {
                    JoinFailed(GameDoesNotExist, "Game does not exist");
                }
                else if (!room.IsOpen)
                {
                    JoinFailed(GameClosed, "Game closed");
                }
                else if (room.IsFull)
                {
                    JoinFailed(GameFull, "Game full");
                }
                else
                {
                    EnterRoom(room, room.NewActorNumber());
                }
            });
            return true;
        }

        public static bool JoinRandomRoom()
        {
            if (_offlineMode)
            {
                return EnterOfflineRoom("offline room", null);
            }

            if (!AtMaster("JoinRandomRoom"))
            {
                return false;
            }

            _state = ClientState.Joining;
            Incoming.Add(() =>
            {
                if (_state != ClientState.Joining)
                {
                    return;
                }

                Room room = PhotonServer.FindRandom();
                if (room == null)
                {
                    _state = ClientState.ConnectedToMaster;
                    Callback(c => c.OnJoinRandomFailed(NoRandomMatchFound, "No match found"));
                    return;
                }

                EnterRoom(room, room.NewActorNumber());
            });
            return true;
        }

        /// <summary>Returns to a room where this user is kept inactive (PlayerTtl); OnJoinRoomFailed otherwise.</summary>
        public static bool RejoinRoom(string roomName)
        {
            if (_offlineMode)
            {
                Debug.LogError("RejoinRoom failed due to offline mode.");
                return false;
            }

            if (!AtMaster("RejoinRoom"))
            {
                return false;
            }

            _state = ClientState.Joining;
            Incoming.Add(() =>
            {
                if (_state == ClientState.Joining)
                {
                    Rejoin(roomName, false);
                }
            });
            return true;
        }

        /// <summary>After a disconnect, connects again and returns to the last room, as RejoinRoom does.</summary>
        public static bool ReconnectAndRejoin()
        {
            if (_offlineMode)
            {
                Debug.LogWarning("ReconnectAndRejoin() is not possible in offline mode.");
                return false;
            }

            if (_state != ClientState.Disconnected)
            {
                Debug.LogWarning("ReconnectAndRejoin() failed. Can only connect while in state 'Disconnected'. Current state: " + _state);
                return false;
            }

            if (_lastRoomName == null)
            {
                return false;
            }

            string roomName = _lastRoomName;
            _state = ClientState.Joining;
            Incoming.Add(() =>
            {
                if (_state == ClientState.Joining)
                {
                    Rejoin(roomName, true);
                }
            });
            return true;
        }

        /// <summary>Leaves the room: OnLeftRoom, then OnConnectedToMaster once back on the master server.</summary>
        public static bool LeaveRoom(bool becomeInactive = true)
        {
            if (_offlineMode)
            {
                if (_currentRoom == null)
                {
                    return false;
                }

                ExitRoom(false);
                Callback(c => c.OnConnectedToMaster());
                return true;
            }

            if (_state != ClientState.Joined)
            {
                Debug.LogWarning("PhotonNetwork.LeaveRoom() failed: the client is not in a room. State: " + _state);
                return false;
            }

            _state = ClientState.Leaving;
            Incoming.Add(() =>
            {
                if (_state != ClientState.Leaving)
                {
                    return;
                }

                ExitRoom(becomeInactive);
                _state = ClientState.ConnectingToMaster;
                ReachMaster();
            });
            return true;
        }

        /// <summary>The master client sends a player out of the room for good, whatever the room's PlayerTtl.</summary>
        public static bool CloseConnection(Player kickPlayer)
        {
            if (!IsConnected)
            {
                Debug.LogError("CloseConnection: not connected.");
                return false;
            }

            if (!IsMasterClient)
            {
                Debug.LogError("CloseConnection: Only the masterclient can kick another player.");
                return false;
            }

            if (kickPlayer == null)
            {
                Debug.LogError("CloseConnection: No such player connected!");
                return false;
            }

            Incoming.Add(() =>
            {
                if (kickPlayer.IsLocal)
                {
                    LeaveRoom(false);
                }
                else if (kickPlayer.Room != null)
                {
                    RemotePlayerLeaves(kickPlayer, false);
                }
            });
            return true;
        }

        public static bool RaiseEvent(byte eventCode, object eventContent, RaiseEventOptions raiseEventOptions, SendOptions sendOptions)
        {
            ReceiverGroup receivers = raiseEventOptions != null ? raiseEventOptions.Receivers : ReceiverGroup.Others;
            if (_offlineMode)
            {
                if (receivers == ReceiverGroup.All)
                {
                    DeliverEvent(eventCode, eventContent);
                }

                return true;
            }

            if (!InRoom)
            {
                Debug.LogWarning("RaiseEvent(" + eventCode + ") failed. Your event is not being sent! Check if your are in a Room and the client is connected and ready.");
                return false;
            }

            // Only ReceiverGroup.All brings the event back to this client here. PUN also delivers
            // it to the sender for ReceiverGroup.MasterClient when the sender is the master
            // client, or when TargetActors names the local actor; this stub ignores those and also
            // ignores caching and interest groups.
            if (receivers == ReceiverGroup.All)
            {
                // The server sends it back to this client too.
                FromServer(_currentRoom, () => () => DeliverEvent(eventCode, eventContent));
            }

            return true;
        }

        /// <summary>The server's clock is the engine's here: nothing to fetch.</summary>
        public static void FetchServerTimestamp()
        {
        }

        public static void AddCallbackTarget(object target)
        {
            if (target != null && !CallbackTargets.Contains(target))
            {
                CallbackTargets.Add(target);
            }
        }

        public static void RemoveCallbackTarget(object target)
        {
            CallbackTargets.Remove(target);
        }

        /// <summary>
        /// Makes the prefab through the PrefabPool, gives its PhotonViews view ids owned by the local player, and
        /// activates it. Only in a room.
        /// </summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0)
        {
            if (!InRoom)
            {
                Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + _state);
                return null;
            }

            return NetworkInstantiate(prefabName, position, rotation, _localPlayer.ActorNumber);
        }

        /// <summary>As Instantiate, but the object belongs to the room (controlled by the master client). Master client only.</summary>
        public static GameObject InstantiateRoomObject(string prefabName, Vector3 position, Quaternion rotation)
        {
            if (!InRoom || !IsMasterClient)
            {
                Debug.LogError("Failed to InstantiateRoomObject prefab: " + prefabName + ". Client is not MasterClient.");
                return null;
            }

            return NetworkInstantiate(prefabName, position, rotation, 0);
        }

        /// <summary>Destroys a networked GameObject: by its owner or the master client while in a room, freely outside one.</summary>
        public static void Destroy(GameObject targetGo)
        {
            if (targetGo == null)
            {
                Debug.LogError("Destroy(targetGo) failed, cause targetGo is null.");
                return;
            }

            PhotonView view = targetGo.GetComponent<PhotonView>();
            if (view == null)
            {
                Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + targetGo.name);
                return;
            }

            if (InRoom && !view.IsMine && !IsMasterClient)
            {
                Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor MasterClient taking over for owner who left: " + view.ViewID);
                return;
            }

            Instantiated.RemoveAll(go => ReferenceEquals(go, targetGo));
            // The object is destroyed on this client only. PUN also sends the destruction to the
            // other clients and removes the object's instantiation and buffered RPCs from the
            // room's cache.
            UnityEngine.Object.Destroy(targetGo);
        }

        /// <summary>The master client destroys every instantiated networked object.</summary>
        public static void DestroyAll()
        {
            if (!IsMasterClient)
            {
                Debug.LogError("Couldn't call DestroyAll() as only the master client is allowed to call this.");
                return;
            }

            DestroyInstantiated(_ => true);
        }

        /// <summary>Loads the scene; on the master client with AutomaticallySyncScene, it also becomes the room's scene.</summary>
        public static void LoadLevel(string levelName)
        {
            if (AutomaticallySyncScene && InRoom && IsMasterClient)
            {
                _currentRoom.CurrentScene = levelName;
            }

            // PUN pauses the message queue and loads the scene with LoadSceneAsync. This stub
            // calls SceneManager.LoadScene and keeps dispatching server messages meanwhile.
            SceneManager.LoadScene(levelName);
        }

        /// <summary>With AutomaticallySyncScene, this client loads the room's scene when another one is active.</summary>
        internal static void FollowScene(Room room)
        {
            if (AutomaticallySyncScene && room.CurrentScene != null && room.CurrentScene != SceneManagerHelper.ActiveSceneName)
            {
                SceneManager.LoadScene(room.CurrentScene);
            }
        }

        /// <summary>Runs an RPC on the methods marked [PunRPC] of the view's GameObject, when it reaches this client.</summary>
        internal static void RPC(PhotonView view, string methodName, RpcTarget target, object[] parameters)
        {
            if (!IsConnected)
            {
                Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!");
                return;
            }

            if (_currentRoom == null)
            {
                Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
                return;
            }

            parameters = parameters ?? new object[0];
            // Only All and AllViaServer run the method on this client; every other RpcTarget does
            // nothing here. In PUN, AllBuffered and AllBufferedViaServer also run it locally, and
            // so does MasterClient when this client is the master client.
            if (target == RpcTarget.All)
            {
                ExecuteRpc(view, methodName, parameters);
            }
            else if (target == RpcTarget.AllViaServer)
            {
                FromServer(_currentRoom, () => () => ExecuteRpc(view, methodName, parameters));
            }
        }

        internal static void ExecuteRpc(PhotonView view, string methodName, object[] parameters)
        {
            if (view == null)
            {
                return;
            }

            bool found = false;
            foreach (MonoBehaviour behaviour in view.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = FindRpcMethod(behaviour.GetType(), methodName, parameters);
                if (method != null)
                {
                    found = true;
                    method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, parameters, null);
                }
            }

            if (!found)
            {
                Debug.LogError("PhotonView with ID " + view.ViewID + " has no (non-static) method \"" + methodName + "\" marked with the [PunRPC] property and taking " + parameters.Length + " matching parameter(s).");
            }
        }

        private static MethodInfo FindRpcMethod(Type type, string methodName, object[] parameters)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == methodName && method.IsDefined(typeof(PunRPC), true) && ParametersMatch(method.GetParameters(), parameters))
                    {
                        return method;
                    }
                }
            }

            return null;
        }

        private static bool ParametersMatch(ParameterInfo[] declared, object[] given)
        {
            // An exact parameter count is required here. A [PunRPC] method with a trailing
            // PhotonMessageInfo parameter, which PUN fills in itself, is therefore never matched
            // in this stub.
            if (declared.Length != given.Length)
            {
                return false;
            }

            for (int i = 0; i < declared.Length; i++)
            {
                Type type = declared[i].ParameterType;
                bool fits = given[i] == null
                    ? !type.IsValueType || Nullable.GetUnderlyingType(type) != null
                    : type.IsInstanceOfType(given[i]);
                if (!fits)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A change the server makes in a room: offline at once; online on the next frame. The change returns the
        /// callbacks to raise (or null), raised only if this client is then in that room.
        /// </summary>
        internal static void FromServer(Room room, Func<Action> change)
        {
            if (room.IsOffline)
            {
                Action callbacks = change();
                if (_currentRoom == room)
                {
                    callbacks?.Invoke();
                }

                return;
            }

            Incoming.Add(() =>
            {
                Action callbacks = change();
                if (_state == ClientState.Joined && _currentRoom == room)
                {
                    callbacks?.Invoke();
                }
            });
        }

        /// <summary>Calls each registered MonoBehaviourPunCallbacks; targets added or removed meanwhile count from the next callback.</summary>
        internal static void Callback(Action<MonoBehaviourPunCallbacks> call)
        {
            foreach (object target in CallbackTargets.ToArray())
            {
                // Only targets derived from MonoBehaviourPunCallbacks get these callbacks here.
                // PUN also calls registered targets that implement its callback interfaces, such
                // as IInRoomCallbacks or IMatchmakingCallbacks, directly.
                if (target is MonoBehaviourPunCallbacks callbacks)
                {
                    call(callbacks);
                }
            }
        }

        internal static void DeliverEvent(byte eventCode, object eventContent)
        {
            EventData data = new EventData(eventCode, eventContent);
            foreach (object target in CallbackTargets.ToArray())
            {
                if (target is IOnEventCallback callback)
                {
                    callback.OnEvent(data);
                }
            }
        }

        /// <summary>A player of another client leaves the room (or stays inactive, with PlayerTtl).</summary>
        internal static void RemotePlayerLeaves(Player player, bool becomeInactive)
        {
            Room room = player.Room;
            FromServer(room, () =>
            {
                bool masterSwitched = room.RemovePlayer(player, becomeInactive);
                PhotonServer.RemoveIfEmpty(room);
                if (!player.IsInactive && _currentRoom == room)
                {
                    DestroyInstantiated(go => go.GetComponent<PhotonView>().OwnerActorNr == player.ActorNumber);
                }

                return () =>
                {
                    if (masterSwitched)
                    {
                        Player master = room.MasterClient;
                        Callback(c => c.OnMasterClientSwitched(master));
                    }

                    Callback(c => c.OnPlayerLeftRoom(player));
                };
            });
        }

        /// <summary>Sets up an inactive GameObject from the PrefabPool as PUN does, and activates it.</summary>
        internal static GameObject NetworkInstantiate(string prefabName, Vector3 position, Quaternion rotation, int ownerActorNr)
        {
            GameObject go = DefaultPool.Instantiate(prefabName, position, rotation);
            if (go == null)
            {
                return null;
            }

            PhotonView[] views = go.GetComponentsInChildren<PhotonView>(true);
            if (views.Length == 0)
            {
                Debug.LogError("PhotonNetwork.Instantiate() can only instantiate objects with a PhotonView component. This prefab does not have one: " + prefabName);
                UnityEngine.Object.Destroy(go);
                return null;
            }

            // Each owner's sub id only counts up from 1 and is never reused or checked against
            // views still in use. PUN instead looks for a free sub id below 1000, wrapping round,
            // and skips ids that are taken.
            foreach (PhotonView view in views)
            {
                LastViewSubIds.TryGetValue(ownerActorNr, out int subId);
                LastViewSubIds[ownerActorNr] = ++subId;
                view.ViewID = ownerActorNr * MaxViewIds + subId;
                view.OwnerActorNr = ownerActorNr;
            }

            Instantiated.Add(go);
            // PUN also calls OnPhotonInstantiate on IPunInstantiateMagicCallback components and
            // sends the instantiation to the other clients. Neither happens here, and the group
            // argument of Instantiate is ignored.
            go.SetActive(true);
            return go;
        }

        private static void Clear()
        {
            _state = ClientState.Disconnected;
            _offlineMode = false;
            _currentRoom = null;
            _localPlayer = new Player("", true);
            _lastRoomName = null;
            GameVersion = null;
            AutomaticallySyncScene = false;
            NetworkingClient = new LoadBalancingClient();
            CallbackTargets.Clear();
            Incoming.Clear();
            Instantiated.Clear();
            LastViewSubIds.Clear();
        }

        /// <summary>Delivers what the server sent before this frame. If a callback throws, the rest waits for the next frame.</summary>
        private static void Dispatch()
        {
            Action[] batch = Incoming.ToArray();
            Incoming.Clear();
            for (int i = 0; i < batch.Length; i++)
            {
                try
                {
                    batch[i]();
                }
                catch
                {
                    Incoming.InsertRange(0, batch.Skip(i + 1));
                    throw;
                }
            }
        }

        private static bool AtMaster(string operation)
        {
            if (_state == ClientState.ConnectedToMaster)
            {
                return true;
            }

            Debug.LogError(operation + " failed. Client is not on the Master Server or not yet ready to call operations (State: " + _state + "). Wait for callback: OnConnectedToMaster.");
            return false;
        }

        private static void ReachMaster()
        {
            Incoming.Add(() =>
            {
                if (_state != ClientState.ConnectingToMaster)
                {
                    return;
                }

                _state = ClientState.ConnectedToMaster;
                Callback(c => c.OnConnectedToMaster());
            });
        }

        private static bool EnterOfflineRoom(string roomName, RoomOptions roomOptions)
        {
            if (_currentRoom != null)
            {
                Debug.LogError("In offline mode you still have to leave a room to enter another.");
                return false;
            }

            Room room = new Room(roomName, roomOptions, true);
            _localPlayer.ActorNumber = 1;
            room.AddPlayer(_localPlayer);
            _currentRoom = room;
            Callback(c => c.OnJoinedRoom());
            return true;
        }

        /// <summary>The server let this client in: it is now an actor of the room.</summary>
        private static void EnterRoom(Room room, int actorNumber)
        {
            _localPlayer.ActorNumber = actorNumber;
            room.AddPlayer(_localPlayer);
            _currentRoom = room;
            _lastRoomName = room.Name;
            _state = ClientState.Joined;
            Callback(c => c.OnJoinedRoom());
            FollowScene(room);
        }

        private static void JoinFailed(short code, string message)
        {
            _state = ClientState.ConnectedToMaster;
            Callback(c => c.OnJoinRoomFailed(code, message));
        }

        private static void Rejoin(string roomName, bool reconnecting)
        {
            Room room = PhotonServer.Find(roomName);
            Player inactive = room?.FindInactive(_localPlayer.UserId);
            if (inactive != null)
            {
                room.Players.Remove(inactive.ActorNumber);
                Properties.Merge(_localPlayer.CustomProperties, inactive.CustomProperties);
                EnterRoom(room, inactive.ActorNumber);
                return;
            }

            short code = room == null ? GameDoesNotExist : JoinFailedWithRejoinerNotFound;
            string message = room == null ? "Game does not exist" : "No inactive actor of this user in the room";
            if (reconnecting)
            {
                // The game server refused: the client goes on to the master server.
                _state = ClientState.ConnectingToMaster;
                Callback(c => c.OnJoinRoomFailed(code, message));
                ReachMaster();
            }
            else
            {
                JoinFailed(code, message);
            }
        }

        /// <summary>This client is out of its room: the server lets it go, its networked objects are destroyed, OnLeftRoom.</summary>
        private static void ExitRoom(bool becomeInactive)
        {
            Room room = _currentRoom;
            room.RemovePlayer(_localPlayer, becomeInactive);
            if (!room.IsOffline)
            {
                PhotonServer.RemoveIfEmpty(room);
            }

            _currentRoom = null;
            _localPlayer.ActorNumber = -1;
            DestroyInstantiated(_ => true);
            Callback(c => c.OnLeftRoom());
        }

        /// <summary>The connection is closed: out of the room (kept inactive with PlayerTtl), then OnDisconnected.</summary>
        private static void Drop()
        {
            if (_state == ClientState.Disconnected)
            {
                return;
            }

            if (_currentRoom != null)
            {
                ExitRoom(true);
            }

            _state = ClientState.Disconnected;
            Callback(c => c.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
        }

        private static void DestroyInstantiated(Func<GameObject, bool> which)
        {
            GameObject[] all = Instantiated.ToArray();
            Instantiated.Clear();
            foreach (GameObject go in all)
            {
                if (go == null)
                {
                    continue;
                }

                if (which(go))
                {
                    UnityEngine.Object.Destroy(go);
                }
                else
                {
                    Instantiated.Add(go);
                }
            }
        }
    }
}
