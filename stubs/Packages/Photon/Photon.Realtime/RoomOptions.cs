// Stand-in for Photon Realtime's RoomOptions: the options a room is created with.
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    public class RoomOptions
    {
        public bool IsVisible { get; set; } = true;

        /// <summary>0 means no limit.</summary>
        public int MaxPlayers { get; set; }

        public int PlayerTtl { get; set; }

        public int EmptyRoomTtl { get; set; }

        public Hashtable CustomRoomProperties { get; set; }

        public bool PublishUserId { get; set; }
    }
}
