// Stand-in for Photon Realtime's Room: a room of the in-process server, with its options, players and custom
// properties. The one local client shares the server's object, and changes reach it through PhotonNetwork's dispatch.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
    public class Room
    {
        internal Room(string name, RoomOptions options, bool isOffline)
        {
            options = options ?? new RoomOptions();
            Name = name;
            IsOffline = isOffline;
            IsVisible = options.IsVisible;
            MaxPlayers = options.MaxPlayers;
            PlayerTtl = options.PlayerTtl;
            EmptyRoomTtl = options.EmptyRoomTtl;
            PublishUserId = options.PublishUserId;
            if (options.CustomRoomProperties != null)
            {
                Properties.Merge(CustomProperties, options.CustomRoomProperties);
            }
        }

        public string Name { get; }

        public int PlayerCount => Players.Count;

        public bool IsOpen { get; set; } = true;

        public bool IsVisible { get; set; }

        public int PlayerTtl { get; set; }

        public int EmptyRoomTtl { get; set; }

        public Hashtable CustomProperties { get; } = new Hashtable();

        internal bool IsOffline { get; }

        internal int MaxPlayers { get; }

        internal bool PublishUserId { get; }

        /// <summary>Players by actor number, inactive ones included, as Photon lists them.</summary>
        internal Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();

        internal int MasterClientId { get; set; }

        /// <summary>The scene the master client loaded with AutomaticallySyncScene on; null before.</summary>
        internal string CurrentScene { get; set; }

        internal bool IsFull => MaxPlayers > 0 && Players.Count >= MaxPlayers;

        private int _lastActorNumber;

        internal Player MasterClient => GetPlayer(MasterClientId);

        /// <summary>Merges the properties (a null value removes the key): offline at once, online through the server.</summary>
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            if (propertiesToSet == null || propertiesToSet.Count == 0)
            {
                return false;
            }

            Hashtable changes = Properties.Copy(propertiesToSet);
            PhotonNetwork.FromServer(this, () =>
            {
                Properties.Merge(CustomProperties, changes);
                return null;
            });
            return true;
        }

        internal Player GetPlayer(int actorNumber)
        {
            Players.TryGetValue(actorNumber, out Player player);
            return player;
        }

        internal int NewActorNumber() => ++_lastActorNumber;

        /// <summary>Adds the player; with no active master client, it becomes the master.</summary>
        internal void AddPlayer(Player player)
        {
            Players[player.ActorNumber] = player;
            player.Room = this;
            player.IsInactive = false;
            Player master = MasterClient;
            if (master == null || master.IsInactive)
            {
                MasterClientId = player.ActorNumber;
            }
        }

        /// <summary>
        /// Removes the player, or keeps it inactive when asked and PlayerTtl allows. If it was the master client,
        /// the active player with the lowest actor number takes over: returns true then.
        /// </summary>
        internal bool RemovePlayer(Player player, bool becomeInactive)
        {
            if (becomeInactive && PlayerTtl != 0 && !player.IsLocal)
            {
                player.IsInactive = true;
            }
            else
            {
                Players.Remove(player.ActorNumber);
                player.Room = null;
            }

            if (becomeInactive && PlayerTtl != 0 && player.IsLocal)
            {
                // The local client leaves; the room keeps its actor (number, user id, properties) for a rejoin.
                Player inactive = new Player(player.NickName, false) { ActorNumber = player.ActorNumber, UserId = player.UserId, Room = this, IsInactive = true };
                Properties.Merge(inactive.CustomProperties, player.CustomProperties);
                Players[inactive.ActorNumber] = inactive;
            }

            if (player.ActorNumber != MasterClientId)
            {
                return false;
            }

            Player next = Players.Values.Where(p => !p.IsInactive).OrderBy(p => p.ActorNumber).FirstOrDefault();
            if (next == null)
            {
                return false;
            }

            MasterClientId = next.ActorNumber;
            return true;
        }

        /// <summary>The inactive actor of this user, if the room keeps one.</summary>
        internal Player FindInactive(string userId) => Players.Values.FirstOrDefault(p => p.IsInactive && userId != null && p.UserId == userId);

        /// <summary>True when no one, active or inactive, is left.</summary>
        internal bool IsEmpty => Players.Count == 0;
    }
}
