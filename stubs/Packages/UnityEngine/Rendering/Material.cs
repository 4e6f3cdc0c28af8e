// Stand-in for Unity's Material and Shader: a material holds its shader and the property values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();

        public static Shader Find(string name) => new Shader { name = name };

        public static int PropertyToID(string name)
        {
            if (!s_PropertyIds.TryGetValue(name, out int id))
            {
                id = s_PropertyIds.Count + 1;
                s_PropertyIds[name] = id;
            }
            return id;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();
        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Texture> m_Textures = new Dictionary<int, Texture>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Colors = new Dictionary<int, Color>(source.m_Colors);
            m_Floats = new Dictionary<int, float>(source.m_Floats);
            m_Textures = new Dictionary<int, Texture>(source.m_Textures);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public void SetColor(string name, Color value) => m_Colors[Shader.PropertyToID(name)] = value;
        public Color GetColor(string name) => m_Colors.TryGetValue(Shader.PropertyToID(name), out Color c) ? c : Color.white;
        public void SetFloat(string name, float value) => m_Floats[Shader.PropertyToID(name)] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(Shader.PropertyToID(name), out float f) ? f : 0f;
        public void SetTexture(string name, Texture value) => m_Textures[Shader.PropertyToID(name)] = value;
        public Texture GetTexture(string name) => m_Textures.TryGetValue(Shader.PropertyToID(name), out Texture t) ? t : null;
    }
}
