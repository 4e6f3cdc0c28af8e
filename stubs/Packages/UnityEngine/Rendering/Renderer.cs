// Stand-in for Unity's Renderer, MeshRenderer, TrailRenderer and LineRenderer: they hold what is set and draw nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];

        // Materials this renderer copied for itself on a first read of material(s), as Unity does.
        private bool m_OwnsMaterials;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
                m_OwnsMaterials = false;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set
            {
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
                m_OwnsMaterials = false;
            }
        }

        /// <summary>The renderer's own copy of its first material, made on first use so that changing it leaves the shared one alone.</summary>
        public Material material
        {
            get
            {
                OwnMaterials();
                return sharedMaterial;
            }
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                OwnMaterials();
                return sharedMaterials;
            }
            set => sharedMaterials = value;
        }

        private void OwnMaterials()
        {
            if (m_OwnsMaterials) return;
            for (int i = 0; i < m_Materials.Length; i++)
            {
                if (m_Materials[i] != null)
                {
                    m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
                }
            }
            m_OwnsMaterials = true;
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

        public Vector3 GetPosition(int index) => m_Positions[index];
    }
}
