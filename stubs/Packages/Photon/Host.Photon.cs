// Stand-in only: the Photon server's and the other clients' part. A run or a test makes remote players act in
// the local client's room; the local client gets the callbacks on the next frame, as the server's messages would
// reach it. Prefabs for PhotonNetwork.Instantiate are registered here, as a "Resources" folder would hold them.
using System;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

namespace StandIn
{
    public static partial class Host
    {
        /// <summary>Makes the prefab loadable by name for PhotonNetwork.Instantiate (keep it inactive, as a prefab asset is).</summary>
        public static void AddPhotonPrefab(GameObject prefab)
        {
            DefaultPool.ResourceCache[prefab.name] = prefab;
        }

        /// <summary>
        /// Another client creates a room (visible to JoinRoom and JoinRandomRoom) and is its master client.
        /// Returns its player, or null when a room of that name exists.
        /// </summary>
        public static Player RemoteCreateRoom(string nickName, string roomName, RoomOptions options, Hashtable props = null)
        {
            Room room = PhotonServer.CreateRoom(roomName, options);
            if (room == null)
            {
                return null;
            }

            Player player = NewRemotePlayer(room, nickName, props);
            room.AddPlayer(player);
            return player;
        }

        /// <summary>
        /// Another client joins the local client's online room (OnPlayerEnteredRoom next frame). Returns its player,
        /// or null when the room is closed or full.
        /// </summary>
        public static Player RemotePlayerJoins(string nickName, Hashtable props = null)
        {
            Room room = LocalOnlineRoom();
            if (!room.IsOpen || room.IsFull)
            {
                return null;
            }

            Player player = NewRemotePlayer(room, nickName, props);
            PhotonNetwork.FromServer(room, () =>
            {
                room.AddPlayer(player);
                return () => PhotonNetwork.Callback(c => c.OnPlayerEnteredRoom(player));
            });
            return player;
        }

        /// <summary>
        /// The remote player leaves its room, or (becomeInactive, with PlayerTtl) stays in it inactive: next frame,
        /// OnMasterClientSwitched if it was the master, then OnPlayerLeftRoom; its networked objects are destroyed
        /// when it leaves for good.
        /// </summary>
        public static void RemotePlayerLeaves(Player player, bool becomeInactive = false)
        {
            RemoteInRoom(player);
            PhotonNetwork.RemotePlayerLeaves(player, becomeInactive);
        }

        /// <summary>The remote player sets its properties (a null value removes a key): OnPlayerPropertiesUpdate next frame.</summary>
        public static void SetRemotePlayerProperties(Player player, Hashtable props)
        {
            RemoteInRoom(player);
            player.SetCustomProperties(props);
        }

        /// <summary>The remote player raises an event that reaches this client: OnEvent next frame.</summary>
        public static void RemoteRaiseEvent(Player player, byte eventCode, object content)
        {
            PhotonNetwork.FromServer(RemoteInRoom(player), () => () => PhotonNetwork.DeliverEvent(eventCode, content));
        }

        /// <summary>The remote player calls an RPC that reaches this client: the [PunRPC] methods run next frame.</summary>
        public static void RemoteRpc(Player player, PhotonView view, string methodName, params object[] parameters)
        {
            PhotonNetwork.FromServer(RemoteInRoom(player), () => () => PhotonNetwork.ExecuteRpc(view, methodName, parameters ?? new object[0]));
        }

        /// <summary>The remote player's PhotonNetwork.Instantiate, as it arrives here: the object, owned by that player.</summary>
        public static GameObject RemoteInstantiate(Player player, string prefabName, Vector3 position, Quaternion rotation)
        {
            RemoteInRoom(player);
            return PhotonNetwork.NetworkInstantiate(prefabName, position, rotation, player.ActorNumber);
        }

        /// <summary>The server makes the player (remote or local) the master client: OnMasterClientSwitched next frame.</summary>
        public static void MakeMasterClient(Player player)
        {
            Room room = LocalOnlineRoom();
            if (player.Room != room)
            {
                throw new InvalidOperationException(player + " is not in the local client's room.");
            }

            PhotonNetwork.FromServer(room, () =>
            {
                room.MasterClientId = player.ActorNumber;
                return () => PhotonNetwork.Callback(c => c.OnMasterClientSwitched(player));
            });
        }

        /// <summary>
        /// The remote master client calls PhotonNetwork.LoadLevel with AutomaticallySyncScene on: the scene becomes
        /// its room's scene, which a local client in that room loads next frame if it syncs scenes too.
        /// </summary>
        public static void RemoteLoadLevel(Player master, string levelName)
        {
            Room room = RemoteInRoom(master);
            if (room.MasterClient != master)
            {
                throw new InvalidOperationException(master + " is not the master client of its room.");
            }

            PhotonNetwork.FromServer(room, () =>
            {
                room.CurrentScene = levelName;
                return () => PhotonNetwork.FollowScene(room);
            });
        }

        private static Room LocalOnlineRoom()
        {
            Room room = PhotonNetwork.CurrentRoom;
            if (!PhotonNetwork.InRoom || PhotonNetwork.OfflineMode)
            {
                throw new InvalidOperationException("The local client is not in an online room.");
            }

            return room;
        }

        private static Room RemoteInRoom(Player player)
        {
            if (player == null || player.IsLocal || player.Room == null)
            {
                throw new InvalidOperationException(player + " is not a remote player in a room.");
            }

            return player.Room;
        }

        private static Player NewRemotePlayer(Room room, string nickName, Hashtable props)
        {
            Player player = new Player(nickName, false)
            {
                ActorNumber = room.NewActorNumber(),
                UserId = room.PublishUserId ? PhotonServer.NewId() : null,
                Room = room,
            };
            if (props != null)
            {
                Properties.Merge(player.CustomProperties, props);
            }

            return player;
        }
    }
}
