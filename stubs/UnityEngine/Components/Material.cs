// Stand-in for Unity's Material and Shader: a named property table (colours, floats, textures, keywords); no shading.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();
        internal string[] colorProps = { "_Color" }, textureProps = { "_MainTex" };

        // Any name resolves (there are no shader assets); URP/HDRP "Lit"-style shaders expose _BaseColor/_BaseMap besides the legacy names.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (s_Found.TryGetValue(name, out var s) && s != null) return s;
            s = new Shader { name = name };
            if (name.Contains("Render Pipeline") || name.Contains("URP") || name.Contains("HDRP"))
            {
                s.colorProps = new[] { "_BaseColor", "_Color" };
                s.textureProps = new[] { "_BaseMap", "_MainTex" };
            }
            return s_Found[name] = s;
        }
    }

    public class Material : Object
    {
        [SerializeField] Shader m_Shader;
        Dictionary<string, Color> _colors;
        Dictionary<string, float> _floats;
        Dictionary<string, Texture> _textures;
        HashSet<string> _keywords;

        Dictionary<string, Color> Colors => _colors ??= new Dictionary<string, Color>();
        Dictionary<string, float> Floats => _floats ??= new Dictionary<string, float>();
        Dictionary<string, Texture> Textures => _textures ??= new Dictionary<string, Texture>();
        HashSet<string> Keywords => _keywords ??= new HashSet<string>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            m_Shader = source.m_Shader;
            foreach (var kv in source.Colors) Colors[kv.Key] = kv.Value;
            foreach (var kv in source.Floats) Floats[kv.Key] = kv.Value;
            foreach (var kv in source.Textures) Textures[kv.Key] = kv.Value;
            foreach (var k in source.Keywords) Keywords.Add(k);
        }

        // Setting a shader adds its properties with their defaults (white colours, no textures).
        public Shader shader
        {
            get => m_Shader;
            set
            {
                m_Shader = value;
                if (value == null) return;
                foreach (var p in value.colorProps) if (!Colors.ContainsKey(p)) Colors[p] = Color.white;
                foreach (var p in value.textureProps) if (!Textures.ContainsKey(p)) Textures[p] = null;
            }
        }

        /// <summary>
        /// Checks only the names stored on this material, so any name passed to SetColor or
        /// SetTexture counts, unlike Unity, which checks the shader's properties.
        /// </summary>
        public bool HasProperty(string name) => Colors.ContainsKey(name) || Floats.ContainsKey(name) || Textures.ContainsKey(name);

        string MainColorName => Colors.ContainsKey("_BaseColor") ? "_BaseColor" : "_Color";
        string MainTexName => Textures.ContainsKey("_BaseMap") ? "_BaseMap" : "_MainTex";
        public Color color { get => GetColor(MainColorName); set => SetColor(MainColorName, value); }
        public Texture mainTexture { get => GetTexture(MainTexName); set => SetTexture(MainTexName, value); }

        public Color GetColor(string name) => Colors.TryGetValue(name, out var c) ? c : default;
        public void SetColor(string name, Color value) => Colors[name] = value;
        public Texture GetTexture(string name) => Textures.TryGetValue(name, out var t) ? t : null;
        public void SetTexture(string name, Texture value) => Textures[name] = value;
    }
}
