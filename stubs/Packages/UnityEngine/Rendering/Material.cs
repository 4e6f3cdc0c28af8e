// Stand-in for Unity's Material and Shader: a material holds its shader, colour and main texture as set.
namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Always makes a new shader, unlike Unity, which gives null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        [SerializeField] private Shader m_Shader;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Texture m_MainTexture;

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            m_Shader = source.m_Shader;
            m_Color = source.m_Color;
            m_MainTexture = source.m_MainTexture;
        }

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public Texture mainTexture
        {
            get => m_MainTexture;
            set => m_MainTexture = value;
        }
    }
}
