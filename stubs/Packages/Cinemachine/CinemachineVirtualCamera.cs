// Stand-in for Cinemachine's CinemachineVirtualCamera, with the brain's work on the main camera: after the scripts'
// LateUpdate, each active camera with a Follow target and a transposer stands at the target's position plus the
// offset turned by the target's rotation, and the main camera takes the position, rotation and lens of the live
// camera (of equal priorities, the active one enabled last). Nothing aims at LookAt; nothing is rendered.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        private static int s_Enables;
        private int m_EnabledAt;

        static CinemachineVirtualCamera()
        {
            EngineLoop.LateUpdated += UpdateCameras;
        }

        public LensSettings m_Lens = new LensSettings { FieldOfView = 40f };

        public Transform Follow { get; set; }

        public Transform LookAt { get; set; }

        /// <summary>The camera's pipeline stage of type T (its components live on the camera's object or a child), active or not.</summary>
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return gameObject.GetComponentInChildren<T>(true);
        }

        private void OnEnable()
        {
            m_EnabledAt = ++s_Enables;
        }

        private static void UpdateCameras()
        {
            CinemachineVirtualCamera live = null;
            foreach (Object found in FindActive(typeof(CinemachineVirtualCamera)))
            {
                CinemachineVirtualCamera camera = (CinemachineVirtualCamera)found;
                if (!camera.enabled) continue;
                CinemachineTransposer transposer = camera.GetCinemachineComponent<CinemachineTransposer>();
                if (camera.Follow != null && transposer != null)
                {
                    camera.transform.position = camera.Follow.position + camera.Follow.rotation * transposer.m_FollowOffset;
                }
                if (live == null || camera.m_EnabledAt > live.m_EnabledAt) live = camera;
            }
            Camera main = Camera.main;
            if (live != null && main != null)
            {
                main.transform.position = live.transform.position;
                main.transform.rotation = live.transform.rotation;
                main.m_FieldOfView = live.m_Lens.FieldOfView;
            }
        }
    }
}
