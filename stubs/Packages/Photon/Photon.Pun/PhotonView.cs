// Stand-in for PUN's PhotonView: the network identity of a GameObject (view id, owner) and its RPCs.
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public class PhotonView : MonoBehaviour
    {
        public int ViewID { get; set; }

        /// <summary>Actor number of the owner; 0 for scene and room objects.</summary>
        internal int OwnerActorNr { get; set; }

        /// <summary>The owner, while it is in the current room; null for scene and room objects.</summary>
        public Player Owner => OwnerActorNr == 0 ? null : PhotonNetwork.CurrentRoom?.GetPlayer(OwnerActorNr);

        /// <summary>
        /// True when this client controls the view: the owner while it is active in the room, otherwise the master
        /// client. Outside a room (and offline) both sides are "no actor", so the view is this client's.
        /// </summary>
        public bool IsMine
        {
            get
            {
                Player owner = Owner;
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
