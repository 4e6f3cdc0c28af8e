// Stand-in for Photon Realtime's Player: a client in a room (the local one or another), with its custom properties.
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
    public class Player
    {
        internal Player(string nickName, bool isLocal)
        {
            NickName = nickName;
            IsLocal = isLocal;
        }

        public int ActorNumber { get; internal set; } = -1;

        public string NickName { get; internal set; }

        public string UserId { get; internal set; }

        public bool IsLocal { get; }

        public bool IsMasterClient => Room != null && Room.MasterClientId == ActorNumber;

        public Hashtable CustomProperties { get; } = new Hashtable();

        /// <summary>The room this player is in, on the server's side.</summary>
        internal Room Room { get; set; }

        /// <summary>Left the room but kept in it for PlayerTtl, so that it can rejoin.</summary>
        internal bool IsInactive { get; set; }

        /// <summary>
        /// Merges the properties (a null value removes the key). In an online room the server applies them and
        /// reports OnPlayerPropertiesUpdate on the next frame; offline at once; outside a room only the local
        /// player's are set, without callback.
        /// </summary>
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            if (propertiesToSet == null || propertiesToSet.Count == 0)
            {
                return false;
            }

            Hashtable changes = Properties.Copy(propertiesToSet);
            if (Room != null)
            {
                Room room = Room;
                PhotonNetwork.FromServer(room, () =>
                {
                    Properties.Merge(CustomProperties, changes);
                    return () => PhotonNetwork.Callback(c => c.OnPlayerPropertiesUpdate(this, changes));
                });
                return true;
            }

            if (IsLocal)
            {
                Properties.Merge(CustomProperties, changes);
                return true;
            }

            return false;
        }

        public override string ToString() => string.Format("#{0:00} '{1}'", ActorNumber, NickName);
    }
}
