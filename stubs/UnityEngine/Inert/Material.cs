// Stand-in for the Unity engine (UnityEngine): Material and Shader; a material keeps its shader and property values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        // Every shader name is known: there is nothing to compile.
        public static Shader Find(string name)
        {
            lock (s_Shaders)
            {
                // Makes a shader for any name it is given, unlike Unity, where Find returns null
                // for a shader it cannot find.
                if (!s_Shaders.TryGetValue(name, out Shader s) || s == null) s_Shaders[name] = s = new Shader { name = name };
                return s;
            }
        }
    }

    public class Material : Object
    {
        [SerializeField] Dictionary<string, object> m_Values = new Dictionary<string, object>();

        // A material asset read from a file.
        Material() : this((Shader)null) { }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            m_Values = new Dictionary<string, object>(source.m_Values);
            name = source.name;
        }

        [field: SerializeField] public Shader shader { get; set; }
        [field: SerializeField] public int renderQueue { get; set; } = 2000;

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { m_Values["_MainTex"] = value; } }

        T Get<T>(string name, T fallback) { return m_Values.TryGetValue(name, out object v) && v is T t ? t : fallback; }

        public void SetFloat(string name, float value) { m_Values[name] = value; }
        public void SetColor(string name, Color value) { m_Values[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
    }
}
