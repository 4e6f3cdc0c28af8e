// Stand-in for Cinemachine's CinemachineTransposer: holds the offset at which the camera follows its target.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineTransposer : CinemachineComponentBase
    {
        /// <summary>
        /// Only holds the offset. Nothing here moves the camera, unlike Cinemachine's transposer,
        /// which places the camera at this offset from its target.
        /// </summary>
        public Vector3 m_FollowOffset = new Vector3(0f, 0f, -10f);
    }
}
