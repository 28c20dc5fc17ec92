// Stand-in for Unity's UnityEngine.SceneManagement (Scene, SceneManager, LoadSceneMode): scenes are built by the host's registered build actions.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        static int s_nextHandle;
        public readonly int handle = ++s_nextHandle;
        public string name, path;
        public int buildIndex = -1;
        public bool isLoaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    // A queued load or unload, processed at the start of a frame (as Unity loads scenes on a later frame).
    internal sealed class SceneOp
    {
        public AsyncOperation op;
        public string name;
        public LoadSceneMode mode;
        public SceneData unload;
        public SceneData result;
        public Action<SceneOp> onReady, onDone;
        public bool readyRaised;
    }

    internal sealed class SceneAsyncOperation : AsyncOperation { internal void Done() => SetDone(); }

    /// <summary>
    /// This stub's Scene exposes only handle, name, isLoaded, IsValid and the root objects. Unity's
    /// Scene also has path, buildIndex and rootCount, among other members.
    /// </summary>
    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        internal SceneData Data => SceneManager.s_all.TryGetValue(m_Handle, out var d) ? d : null;
        public int handle => m_Handle;
        public string name => Data?.name;
        public bool isLoaded => Data?.isLoaded ?? false;
        public bool IsValid() => Data != null;
        public GameObject[] GetRootGameObjects() => Data?.roots.Where(g => g).ToArray() ?? new GameObject[0];
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public bool Equals(Scene o) => m_Handle == o.m_Handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public override string ToString() => name ?? "";
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<int, SceneData> s_all = new Dictionary<int, SceneData>();
        internal static readonly List<SceneData> s_loaded = new List<SceneData>();
        internal static readonly Dictionary<string, (int index, Action build)> s_registered = new Dictionary<string, (int, Action)>();
        static readonly List<SceneOp> s_ops = new List<SceneOp>();
        internal static SceneData s_active, s_building;
        static SceneData s_ddol;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        internal static SceneData DontDestroyScene
        {
            get
            {
                if (s_ddol == null) { s_ddol = new SceneData { name = "DontDestroyOnLoad", isLoaded = true }; s_all[s_ddol.handle] = s_ddol; }
                return s_ddol;
            }
        }
        internal static SceneData ActiveOrDefault
        {
            get
            {
                if (s_active == null) { s_active = NewScene("Untitled", -1); s_active.isLoaded = true; }
                return s_active;
            }
        }
        static SceneData NewScene(string name, int index)
        {
            // The path is always made from the name, so "Menu" gives Assets/Scenes/Menu.unity,
            // whereas Unity reports the scene asset's actual path.
            var d = new SceneData { name = name, buildIndex = index, path = $"Assets/Scenes/{name}.unity" };
            s_all[d.handle] = d; s_loaded.Add(d);
            return d;
        }
        internal static bool HasOps => s_ops.Count > 0;

        public static Scene GetActiveScene() => new Scene(ActiveOrDefault.handle);
        public static Scene GetSceneByName(string name) { var d = s_loaded.FirstOrDefault(s => s.name == name || s.path == name); return d == null ? default : new Scene(d.handle); }
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            var d = scene.Data;
            if (!go || d == null || !d.isLoaded) { Debug.LogError("MoveGameObjectToScene: invalid scene or object."); return; }
            if (go.transform.parent != null) { Debug.LogError("Gameobject is not a root in a scene"); return; }
            go.MoveToScene(d);
        }

        internal static SceneOp QueueLoad(string name, LoadSceneMode mode, Action<SceneOp> onReady, Action<SceneOp> onDone)
        {
            if (name == null || !s_registered.ContainsKey(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var so = new SceneOp { op = new SceneAsyncOperation(), name = name, mode = mode, onReady = onReady, onDone = onDone };
            s_ops.Add(so);
            return so;
        }
        internal static SceneOp QueueUnload(Scene scene, Action<SceneOp> onDone)
        {
            var d = scene.Data;
            if (d == null || !d.isLoaded || d == s_ddol) { Debug.LogError("Scene to unload is invalid"); return null; }
            if (s_loaded.Count(s => s.isLoaded) <= 1) { Debug.LogError("Unloading the last loaded scene " + d.name + ", is not supported."); return null; }
            var so = new SceneOp { op = new SceneAsyncOperation(), unload = d, onDone = onDone };
            s_ops.Add(so);
            return so;
        }

        internal static void ProcessOps()
        {
            while (s_ops.Count > 0)
            {
                var so = s_ops[0];
                if (so.unload == null && !so.op.allowSceneActivation)
                {
                    if (!so.readyRaised) { so.readyRaised = true; so.onReady?.Invoke(so); }
                    return;
                }
                s_ops.RemoveAt(0);
                if (so.unload != null) Unload(so.unload); else so.result = Load(so.name, so.mode);
                ((SceneAsyncOperation)so.op).Done();
                so.onDone?.Invoke(so);
            }
        }

        internal static SceneData Load(string name, LoadSceneMode mode)
        {
            Engine.EnsureStarted();
            if (!s_registered.TryGetValue(name, out var reg)) { Debug.LogError($"Scene '{name}' couldn't be loaded: not registered."); return null; }
            if (mode == LoadSceneMode.Single) foreach (var s in s_loaded.ToArray()) Unload(s);
            var d = NewScene(name, reg.index);
            if (mode == LoadSceneMode.Single || s_active == null) s_active = d;
            Engine.Deferring++; s_building = d;
            try { Engine.Guard(reg.build); }
            finally { s_building = null; Engine.Deferring--; }
            d.isLoaded = true;
            foreach (var r in d.roots.Concat(DontDestroyScene.roots).ToArray()) Engine.AwakenTree(r);
            var scene = new Scene(d.handle);
            Engine.Guard(() => sceneLoaded?.Invoke(scene, mode));
            return d;
        }
        internal static void Unload(SceneData d)
        {
            foreach (var r in d.roots.ToArray()) Engine.Guard(() => Engine.DestroyNow(r));
            d.isLoaded = false;
            s_loaded.Remove(d);
            if (s_active == d) s_active = s_loaded.FirstOrDefault(s => s.isLoaded);
            Engine.Guard(() => sceneUnloaded?.Invoke(new Scene(d.handle)));
            s_all.Remove(d.handle);
        }
        internal static void ResetScenes()
        {
            s_all.Clear(); s_loaded.Clear(); s_registered.Clear(); s_ops.Clear();
            s_active = s_building = s_ddol = null;
        }
    }
}
