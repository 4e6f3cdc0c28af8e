// Stand-in for PUN's PhotonView: the network identity of a GameObject (view id, owner) and its RPCs.
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public class PhotonView : MonoBehaviour
    {
        public int ViewID { get; set; }

        private int _ownerActorNr;

        /// <summary>Actor number of the owner; 0 for scene and room objects.</summary>
        internal int OwnerActorNr
        {
            get => _ownerActorNr;
            set
            {
                _ownerActorNr = value;
                Owner = value == 0 ? null : PhotonNetwork.CurrentRoom?.GetPlayer(value);
            }
        }

        /// <summary>The owner, taken from the room when the view got it (kept after the owner leaves); null for scene and room objects.</summary>
        [field: System.NonSerialized]
        public Player Owner { get; private set; }

        /// <summary>
        /// True when this client controls the view: the owner while it is active in the room, otherwise the master
        /// client. Outside a room (and offline) both sides are "no actor", so the view is this client's.
        /// </summary>
        public bool IsMine
        {
            get
            {
                Player owner = OwnerActorNr == 0 ? null : PhotonNetwork.CurrentRoom?.GetPlayer(OwnerActorNr);
                Player controller = owner != null && !owner.IsInactive ? owner : PhotonNetwork.MasterClientOrNull;
                int controllerActorNr = controller != null ? controller.ActorNumber : -1;
                return controllerActorNr == PhotonNetwork.LocalPlayer.ActorNumber;
            }
        }

        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            PhotonNetwork.RPC(this, methodName, target, parameters);
        }
    }
}
