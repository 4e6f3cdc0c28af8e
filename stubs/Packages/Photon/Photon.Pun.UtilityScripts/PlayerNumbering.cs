// Stand-in for PUN's PlayerNumbering utility: gives each player of the room a number (player property "pNr"),
// the lowest one free, in order of actor number. Each client numbers its own player; the other clients don't run
// here, so the master client numbers theirs in their place.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun.UtilityScripts
{
    public class PlayerNumbering : MonoBehaviourPunCallbacks
    {
        internal const string RoomPlayerIndexedProp = "pNr";

        public static PlayerNumbering instance;

        static PlayerNumbering()
        {
            EngineLoop.Reset += () => instance = null;
        }

        private void Awake()
        {
            instance = this;
            RefreshData();
        }

        public void RefreshData()
        {
            if (!PhotonNetwork.InRoom || PhotonNetwork.OfflineMode)
            {
                return;
            }

            Player[] players = PhotonNetwork.PlayerList;
            HashSet<int> used = new HashSet<int>(players.Select(p => p.GetPlayerNumber()).Where(n => n >= 0));
            foreach (Player player in players)
            {
                if (player.GetPlayerNumber() >= 0 || !(player.IsLocal || PhotonNetwork.IsMasterClient))
                {
                    continue;
                }

                int number = 0;
                while (used.Contains(number))
                {
                    number++;
                }

                used.Add(number);
                player.SetCustomProperties(new Hashtable { { RoomPlayerIndexedProp, (byte)number } });
            }
        }

        public override void OnJoinedRoom()
        {
            RefreshData();
        }

        public override void OnLeftRoom()
        {
            PhotonNetwork.LocalPlayer.CustomProperties.Remove(RoomPlayerIndexedProp);
        }

        public override void OnPlayerEnteredRoom(Player newPlayer)
        {
            RefreshData();
        }

        public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
        {
            if (changedProps.ContainsKey(RoomPlayerIndexedProp))
            {
                RefreshData();
            }
        }
    }

    public static class PlayerNumberingExtensions
    {
        /// <summary>The player's number in the room; 0 offline; -1 when it has none yet.</summary>
        public static int GetPlayerNumber(this Player player)
        {
            if (player == null)
            {
                return -1;
            }

            if (PhotonNetwork.OfflineMode)
            {
                return 0;
            }

            if (!PhotonNetwork.IsConnected)
            {
                return -1;
            }

            if (player.CustomProperties.TryGetValue(PlayerNumbering.RoomPlayerIndexedProp, out object number))
            {
                return (byte)number;
            }

            return -1;
        }
    }
}
