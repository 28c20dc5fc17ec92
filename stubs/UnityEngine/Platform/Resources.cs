// Stand-in for Unity's Resources and TextAsset (UnityEngine core): assets are <path>.json files in a Resources folder next to the running assemblies.
// ScriptableObject types are filled from the JSON (JsonUtility rules) before Awake/OnEnable; a Component type becomes a
// prefab (EngineHost.MakePrefab) holding that component filled from the JSON; TextAsset gets the file's text.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset(string text) { m_Text = text ?? ""; }
        public override string ToString() => m_Text;
    }

    public static class Resources
    {
        // Loaded assets are kept (one instance per path and type, as in Unity) until the engine is reset (frame counter goes back).
        static readonly Dictionary<(string, Type), Object> cache = new();
        static int seenFrame;
        public static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (Time.frameCount < seenFrame) cache.Clear();
            seenFrame = Time.frameCount;
            var key = (path, systemTypeInstance);
            if (cache.TryGetValue(key, out var hit) && hit != null) return hit;
            var o = LoadFile(path, systemTypeInstance);
            if (o != null) cache[key] = o;
            return o;
        }

        static Object LoadFile(string path, Type type)
        {
            string baseName = Path.Combine(Folder, path.Replace('\\', '/'));
            string name = Path.GetFileName(path);
            string json = baseName + ".json", txt = baseName + ".txt";
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = File.Exists(json) ? json : File.Exists(txt) ? txt : null;
                return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = name };
            }
            if (!File.Exists(json)) return null;
            string text = File.ReadAllText(json);
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
                return JsonUtility.CreateAsset(type, JToken.Parse(text), name);
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var go = EngineHost.MakePrefab(name);
                var c = go.GetComponent(type) ?? go.AddComponent(type);
                JsonUtility.FromJsonOverwrite(text, c);
                return c;
            }
            return null;
        }
    }
}
