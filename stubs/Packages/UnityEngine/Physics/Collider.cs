// Stand-in for Unity's Collider and BoxCollider: shapes held as set; nothing detects contacts (the host sends them).
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        /// <summary>The world-space box around the collider.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public Vector3 size
        {
            get => m_Size;
            set => m_Size = value;
        }

        /// <summary>
        /// Computed even for a disabled collider, unlike Unity, which then gives an empty box.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 half = m_Size * 0.5f;
                Bounds b = new Bounds(transform.TransformPoint(m_Center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = m_Center + new Vector3(
                        (i & 1) == 0 ? -half.x : half.x,
                        (i & 2) == 0 ? -half.y : half.y,
                        (i & 4) == 0 ? -half.z : half.z);
                    b.Encapsulate(transform.TransformPoint(corner));
                }
                return b;
            }
        }
    }
}
