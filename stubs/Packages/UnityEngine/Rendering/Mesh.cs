// Stand-in for Unity's Mesh and MeshFilter: mesh data held as set; a MeshFilter's mesh is its own copy of the shared one.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        [SerializeField] private Vector3[] m_Vertices = new Vector3[0];
        [SerializeField] private Vector3[] m_Normals = new Vector3[0];
        [SerializeField] private Vector2[] m_Uv = new Vector2[0];
        [SerializeField] private Color[] m_Colors = new Color[0];
        [SerializeField] private int[] m_Triangles = new int[0];

        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set => m_Vertices = (Vector3[])value.Clone();
        }

        public int vertexCount => m_Vertices.Length;

        public Vector3[] normals
        {
            get => (Vector3[])m_Normals.Clone();
            set => m_Normals = (Vector3[])value.Clone();
        }

        public Vector2[] uv
        {
            get => (Vector2[])m_Uv.Clone();
            // Any length is kept, whereas Unity rejects uv arrays whose length differs from the
            // vertex count.
            set => m_Uv = (Vector2[])value.Clone();
        }

        public Color[] colors
        {
            get => (Color[])m_Colors.Clone();
            set => m_Colors = (Color[])value.Clone();
        }

        public int[] triangles
        {
            get => (int[])m_Triangles.Clone();
            // Indices are stored unchecked, unlike Unity, which rejects triangles that refer past
            // the vertex array.
            set => m_Triangles = (int[])value.Clone();
        }

        internal Mesh Copy() => new Mesh
        {
            name = name + " Instance",
            m_Vertices = m_Vertices,
            m_Normals = m_Normals,
            m_Uv = m_Uv,
            m_Colors = m_Colors,
            m_Triangles = m_Triangles,
        };
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;
        private bool m_OwnsMesh;

        public Mesh sharedMesh
        {
            get => m_Mesh;
            set
            {
                m_Mesh = value;
                m_OwnsMesh = false;
            }
        }

        public Mesh mesh
        {
            get
            {
                if (!m_OwnsMesh)
                {
                    m_Mesh = m_Mesh != null ? m_Mesh.Copy() : new Mesh();
                    m_OwnsMesh = true;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                m_OwnsMesh = true;
            }
        }
    }
}
