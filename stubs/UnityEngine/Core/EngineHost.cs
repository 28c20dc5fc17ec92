// Stand-in for the Unity editor/player host (no Unity counterpart): the host program's API to register scenes, run frames, set serialized fields, find and print objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static int s_pendingWork;
        static readonly object s_printLock = new object();
        internal static Action FrameStartHandlers, FrameUpdateHandlers, FrameEndHandlers;

        public static event Action OnFrameStart { add => FrameStartHandlers += value; remove => FrameStartHandlers -= value; }
        public static event Action OnFrameUpdate { add => FrameUpdateHandlers += value; remove => FrameUpdateHandlers -= value; }
        public static event Action OnFrameEnd { add => FrameEndHandlers += value; remove => FrameEndHandlers -= value; }

        public static bool LogToConsole = true;
        public static void Print(string message)
        {
            if (!LogToConsole) return;
            lock (s_printLock) Console.Out.WriteLine(message);
        }

        public static void RegisterScene(string name, Action build)
        {
            Engine.EnsureStarted();
            int index = SceneManager.s_registered.TryGetValue(name, out var old) ? old.index : SceneManager.s_registered.Count;
            SceneManager.s_registered[name] = (index, build);
        }
        public static void LoadFirstScene(string name)
        {
            Engine.EnsureStarted();
            if (!SceneManager.s_registered.ContainsKey(name)) throw new ArgumentException($"Scene '{name}' is not registered.");
            SceneManager.Load(name, LoadSceneMode.Single);
        }
        public static void Reset() { Engine.EnsureStarted(); Engine.ResetAll(); s_pendingWork = 0; Application.isPlaying = true; Application.ResetHostState(); ResetInput(); PointerOverUI = false; }

        public static void Frame(int count = 1) { for (int i = 0; i < count; i++) Engine.FrameOnce(); }
        public static bool RunUntil(Func<bool> condition, int maxFrames = 6000)
        {
            Engine.EnsureStarted();
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                WaitForOutsideWork();
                Engine.FrameOnce();
            }
            return condition();
        }
        public static void RunUntilIdle(int maxFrames = 6000)
        {
            Engine.EnsureStarted();
            for (int i = 0; i < maxFrames; i++)
            {
                Engine.FrameOnce();
                if (!Engine.Busy) return;
                WaitForOutsideWork();
            }
            Debug.LogWarning($"RunUntilIdle: still busy after {maxFrames} frames (pending work {PendingWork}).");
        }
        // Gives background work (web requests) real time to finish while frames have nothing else queued.
        static void WaitForOutsideWork() { if (PendingWork > 0 && Engine.Context.IsEmpty) Engine.Signal.WaitOne(5); }
        public static void Wait(float seconds)
        {
            Engine.EnsureStarted();
            if (Time.timeScale <= 0f) { Frame((int)Math.Ceiling(seconds / Time.Step)); return; }
            double target = Time.s_time + seconds - 1e-6;
            for (int i = 0; i < 10_000_000 && Time.s_time < target; i++) Engine.FrameOnce();
        }

        public static void BeginWork() => Interlocked.Increment(ref s_pendingWork);
        public static void EndWork() { if (Interlocked.Decrement(ref s_pendingWork) < 0) Interlocked.Exchange(ref s_pendingWork, 0); Engine.Signal.Set(); }
        public static int PendingWork => Volatile.Read(ref s_pendingWork);

        public static void SetField(Object target, string fieldName, object value)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(fieldName, F);
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType)); return; }
                var p = t.GetProperty(fieldName, F);
                if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType)); return; }
            }
            throw new MissingFieldException(target.GetType().FullName, fieldName);
        }
        static object Convert(object v, Type to)
        {
            if (v == null || to.IsInstanceOfType(v)) return v;
            if (v is GameObject go && typeof(Component).IsAssignableFrom(to)) return go.GetComponent(to) ?? throw new ArgumentException($"{go.name} has no {to.Name}");
            if (v is Component c && to == typeof(GameObject)) return c.gameObject;
            if (to.IsEnum) return v is string s ? Enum.Parse(to, s) : Enum.ToObject(to, v);
            if (to.IsArray && v is IEnumerable e && !(v is string))
            {
                var items = e.Cast<object>().ToArray(); var a = Array.CreateInstance(to.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) a.SetValue(Convert(items[i], to.GetElementType()), i);
                return a;
            }
            if (to.IsGenericType && to.GetGenericTypeDefinition() == typeof(List<>) && v is IEnumerable le && !(v is string))
            {
                var l = (IList)Activator.CreateInstance(to); var et = to.GetGenericArguments()[0];
                foreach (var x in le) l.Add(Convert(x, et));
                return l;
            }
            var nt = Nullable.GetUnderlyingType(to);
            if (nt != null) return Convert(v, nt);
            return System.Convert.ChangeType(v, to, CultureInfo.InvariantCulture);
        }

        public static GameObject MakePrefab(string name) => MakePrefab(name, null);
        public static GameObject MakePrefab(string name, GameObject parent)
        {
            var go = new GameObject(name, true, null) { m_prefab = true };
            if (parent != null) go.transform.SetParent(parent.transform, false); else Engine.Prefabs.Add(go);
            return go;
        }

        static IEnumerable<SceneData> LoadedWithDdol() => SceneManager.s_loaded.Append(SceneManager.DontDestroyScene);
        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var parts = path.Trim('/').Split('/');
            foreach (var s in LoadedWithDdol())
                foreach (var r in s.roots.ToArray())
                    if (r.name == parts[0]) { var hit = Descend(r.transform, parts, 1); if (hit) return hit; }
            return null;
        }
        static GameObject Descend(Transform t, string[] parts, int i)
        {
            if (i == parts.Length) return t.gameObject;
            foreach (var c in t.m_children.ToArray())
                if (c.name == parts[i]) { var hit = Descend(c, parts, i + 1); if (hit) return hit; }
            // "Name[n]": the n-th (from 0) of the children named Name, e.g. clones of one prefab.
            int open = parts[i].LastIndexOf('[');
            if (open > 0 && parts[i].EndsWith("]") && int.TryParse(parts[i][(open + 1)..^1], out int n))
            {
                var same = t.m_children.Where(c => c.name == parts[i][..open]).ToArray();
                if (n >= 0 && n < same.Length) return Descend(same[n], parts, i + 1);
            }
            return null;
        }

        public static string Tree(string path = null)
        {
            var sb = new StringBuilder();
            if (path != null) Write(sb, Find(path) ?? throw new InvalidOperationException($"No object at '{path}'."), 0);
            else
                foreach (var s in LoadedWithDdol())
                {
                    if (s == SceneManager.DontDestroyScene && s.roots.Count == 0) continue;
                    sb.Append("Scene ").Append(s.name).Append(s == SceneManager.s_active ? " (active)" : "").Append('\n');
                    foreach (var r in s.roots.ToArray()) Write(sb, r, 1);
                }
            return sb.ToString();
        }
        static void Write(StringBuilder sb, GameObject go, int depth)
        {
            if (!go) return;
            sb.Append(' ', depth * 2).Append(go.name);
            if (!go.activeSelf) sb.Append(" [inactive]");
            foreach (var c in go.m_components.ToArray())
            {
                if (!(c is IHostDescribable d) || !c) continue;
                string text;
                try { text = d.HostDescribe(); } catch (Exception e) { text = "<" + e.GetType().Name + ">"; }
                if (!string.IsNullOrEmpty(text)) sb.Append(" | ").Append(text.Replace("\n", "\\n"));
            }
            sb.Append('\n');
            foreach (var ch in go.transform.m_children.ToArray()) Write(sb, ch.gameObject, depth + 1);
        }

        public static void Quit()
        {
            Engine.EnsureStarted();
            foreach (var c in Engine.AllComponents()) if (c is MonoBehaviour && c.m_awoken && c) Engine.Run(c, "OnApplicationQuit");
            Application.isPlaying = false;
        }
    }
}
