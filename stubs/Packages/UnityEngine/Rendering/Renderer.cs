// Stand-in for Unity's Renderer, MeshRenderer, TrailRenderer and LineRenderer: they hold what is set and draw nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;

        // Whether m_Material is this renderer's own copy, made on the first read of material as Unity does.
        private bool m_OwnsMaterial;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public Material sharedMaterial
        {
            get => m_Material;
            set
            {
                m_Material = value;
                m_OwnsMaterial = false;
            }
        }

        /// <summary>The renderer's own copy of its material, made on first use so that changing it leaves the shared one alone.</summary>
        public Material material
        {
            get
            {
                if (!m_OwnsMaterial && m_Material != null)
                {
                    m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                    m_OwnsMaterial = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_OwnsMaterial = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get => m_Positions.Length;
            set => System.Array.Resize(ref m_Positions, value < 0 ? 0 : value);
        }

        /// <summary>Copies the points into the line, up to positionCount.</summary>
        public void SetPositions(Vector3[] positions)
        {
            int count = System.Math.Min(positions.Length, m_Positions.Length);
            System.Array.Copy(positions, m_Positions, count);
        }
    }
}
