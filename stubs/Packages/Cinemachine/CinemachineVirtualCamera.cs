// Stand-in for Cinemachine's CinemachineVirtualCamera: holds its targets and lens; nothing is rendered.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = new LensSettings { FieldOfView = 40f };

        public Transform Follow { get; set; }

        public Transform LookAt { get; set; }

        /// <summary>The camera's pipeline stage of type T (its components live on the camera's object or a child).</summary>
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return GetComponentInChildren<T>();
        }
    }
}
