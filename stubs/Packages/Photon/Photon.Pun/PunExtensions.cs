// Stand-in for PUN's PunExtensions: GameObject.GetPhotonView().
using UnityEngine;

namespace Photon.Pun
{
    public static class PunExtensions
    {
        public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
    }
}
