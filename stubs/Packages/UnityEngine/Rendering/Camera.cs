// Stand-in for Unity's Camera: holds its settings (Cinemachine's brain places the main camera each frame) and converts
// between world, viewport and screen points with a plain pinhole projection over the screen's size.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] internal float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;

        /// <summary>The first enabled camera tagged "MainCamera", or else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Object found in FindActive(typeof(Camera)))
                {
                    Camera camera = (Camera)found;
                    if (!camera.enabled) continue;
                    if (camera.CompareTag("MainCamera")) return camera;
                    if (first == null) first = camera;
                }
                return first;
            }
        }

        private static int PixelWidth => Screen.width;
        private static int PixelHeight => Screen.height;
        private static float Aspect => PixelHeight > 0 ? (float)PixelWidth / PixelHeight : 1f;

        // Half the view's height and width at one unit from the camera (m_FieldOfView is the vertical field of view in degrees).
        private float HalfHeight => Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
        private float HalfWidth => HalfHeight * Aspect;

        /// <summary>x and y from 0 to 1 across the view, z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float depth = local.z;
            if (depth == 0f) depth = Mathf.Epsilon;
            return new Vector3(
                0.5f + local.x / (depth * HalfWidth) * 0.5f,
                0.5f + local.y / (depth * HalfHeight) * 0.5f,
                local.z);
        }

        /// <summary>x and y in pixels from the screen's bottom left, z the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * PixelWidth, viewport.y * PixelHeight, viewport.z);
        }

        /// <summary>The ray from the near plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float vx = PixelWidth > 0 ? pos.x / PixelWidth : 0.5f;
            float vy = PixelHeight > 0 ? pos.y / PixelHeight : 0.5f;
            float sx = (vx * 2f - 1f) * HalfWidth;
            float sy = (vy * 2f - 1f) * HalfHeight;
            Quaternion rotation = transform.rotation;
            Vector3 direction = new Vector3(sx, sy, 1f);
            return new Ray(transform.position + rotation * (direction * m_NearClipPlane), rotation * direction);
        }
    }
}
