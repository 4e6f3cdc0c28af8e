// Stand-in for PUN's MonoBehaviourPun: a MonoBehaviour with the PhotonView of its GameObject or of a parent.
using UnityEngine;

namespace Photon.Pun
{
    public class MonoBehaviourPun : MonoBehaviour
    {
        private PhotonView _photonView;

        public PhotonView photonView
        {
            get
            {
                if (_photonView == null)
                {
                    for (Transform t = transform; t != null && _photonView == null; t = t.parent)
                    {
                        _photonView = t.GetComponent<PhotonView>();
                    }
                }

                return _photonView;
            }
        }
    }
}
