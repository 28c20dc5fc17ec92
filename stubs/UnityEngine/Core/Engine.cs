// Stand-in for Unity's native player loop (UnityEngine core): lifecycle calls by reflection, coroutines, Invoke, destroys, main-thread SynchronizationContext.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class MainThreadContext : SynchronizationContext
    {
        readonly ConcurrentQueue<(SendOrPostCallback d, object s)> m_queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
        public bool IsEmpty => m_queue.IsEmpty;
        public override SynchronizationContext CreateCopy() => this;
        public override void Post(SendOrPostCallback d, object state) { m_queue.Enqueue((d, state)); Engine.Signal.Set(); }
        public override void Send(SendOrPostCallback d, object state)
        {
            if (Engine.IsMainThread) { d(state); return; }
            using var done = new ManualResetEventSlim();
            Post(s => { try { d(s); } finally { done.Set(); } }, state);
            done.Wait();
        }
        public void Pump()
        {
            for (int n = m_queue.Count; n > 0 && m_queue.TryDequeue(out var item); n--)
                Engine.Guard(() => item.d(item.s));
        }
        public void Clear() { while (m_queue.TryDequeue(out _)) { } }
    }

    internal static class Engine
    {
        [ThreadStatic] internal static GameObject s_constructingFor;
        internal static readonly MainThreadContext Context = new MainThreadContext();
        internal static readonly AutoResetEvent Signal = new AutoResetEvent(false);
        static int s_mainThread;
        internal static int Deferring;
        internal static bool IsMainThread => s_mainThread == 0 || Environment.CurrentManagedThreadId == s_mainThread;
        internal static readonly List<Component> Live = new List<Component>();
        internal static readonly List<ScriptableObject> ScriptableObjects = new List<ScriptableObject>();
        internal static readonly List<GameObject> Prefabs = new List<GameObject>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour mb, string name, double due, float repeat)> s_invokes = new List<(MonoBehaviour, string, double, float)>();
        static readonly List<Object> s_toDestroy = new List<Object>();
        static readonly List<(Object o, double at)> s_destroyLater = new List<(Object, double)>();

        internal static void EnsureStarted()
        {
            s_mainThread = Environment.CurrentManagedThreadId;
            if (SynchronizationContext.Current != Context) SynchronizationContext.SetSynchronizationContext(Context);
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- reflection ----
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static bool IsCoreType(Type t) => t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(ScriptableObject) || t == typeof(Object) || t == typeof(object);
        internal static MethodInfo Lifecycle(Type type, string name)
        {
            lock (s_methods)
            {
                if (s_methods.TryGetValue((type, name), out var m)) return m;
                for (var t = type; t != null && !IsCoreType(t) && m == null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                return s_methods[(type, name)] = m;
            }
        }
        internal static MethodInfo FindMessageMethod(Type type, string name, object arg)
        {
            for (var t = type; t != null && !IsCoreType(t); t = t.BaseType)
            {
                MethodInfo zero = null;
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0) zero = m;
                    else if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
                }
                if (zero != null) return zero;
            }
            return null;
        }
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }
        internal static object Run(object target, string name)
        {
            var m = Lifecycle(target.GetType(), name);
            return m == null ? null : Call(target, m, null);
        }

        // ---- creation & lifecycle ----
        internal static Component CreateComponent(Type type, GameObject go)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) throw new ArgumentException($"Cannot add component of type {type}.");
            var prev = s_constructingFor; s_constructingFor = go;
            try { var c = (Component)Activator.CreateInstance(type, true); c.m_gameObject = go; return c; }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            finally { s_constructingFor = prev; }
        }
        internal static void ScriptableCreated(ScriptableObject so)
        {
            ScriptableObjects.Add(so);
            Run(so, "Awake");
            if (so) Run(so, "OnEnable");
        }
        internal static void Awaken(Component c)
        {
            if (c.m_awoken || c.m_destroyed) return;
            c.m_awoken = true;
            Live.Add(c);
            Run(c, "Awake");
            if (c && c.IsEnabledFlag && c.m_gameObject.activeInHierarchy) Enable(c);
        }
        static void Enable(Component c) { if (c.m_on) return; c.m_on = true; Run(c, "OnEnable"); }
        static void Disable(Component c) { if (!c.m_on) return; c.m_on = false; Run(c, "OnDisable"); }

        internal static void AwakenTree(GameObject root)
        {
            if (Deferring > 0 || !root.Live || !root.activeInHierarchy) return;
            foreach (var c in root.m_components.ToArray())
            {
                if (!root.activeInHierarchy) return;
                if (!c.m_awoken) Awaken(c); else if (c.IsEnabledFlag) Enable(c);
            }
            foreach (var ch in root.transform.m_children.ToArray()) AwakenTree(ch.m_gameObject);
        }
        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            if (Deferring > 0) return;
            if (active) { AwakenTree(go); return; }
            DisableTree(go);
        }
        static void DisableTree(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb, _ => true);
            }
            foreach (var ch in go.transform.m_children.ToArray()) if (ch.m_gameObject.m_activeSelf) DisableTree(ch.m_gameObject);
        }
        internal static void EnabledChanged(Behaviour b)
        {
            var go = b.m_gameObject;
            if (Deferring > 0 || go == null || !go.Live || !go.activeInHierarchy || b.m_destroyed) return;
            if (!b.m_enabled) Disable(b); else if (!b.m_awoken) Awaken(b); else Enable(b);
        }

        // ---- destroy ----
        internal static void MarkForDestroy(Object o) { if (!s_toDestroy.Contains(o)) s_toDestroy.Add(o); }
        internal static void DestroyLater(Object o, double at) => s_destroyLater.Add((o, at));
        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            switch (o)
            {
                case GameObject go:
                    if (go.m_prefab || !go.Live) { MarkDestroyed(go); break; }
                    TeardownTree(go, go.activeInHierarchy);
                    var t = go.transform;
                    if (t.m_parent != null) t.m_parent.m_children.Remove(t); else go.m_scene?.roots.Remove(go);
                    MarkDestroyed(go);
                    break;
                case Transform tr:
                    Debug.LogError("Destroying the transform component is not allowed. Destroy the GameObject instead."); break;
                case Component c:
                    Disable(c);
                    if (c.m_awoken) Run(c, "OnDestroy");
                    c.m_gameObject?.m_components.Remove(c);
                    ForgetComponent(c);
                    break;
                case ScriptableObject so:
                    Run(so, "OnDisable"); Run(so, "OnDestroy"); so.m_destroyed = true; ScriptableObjects.Remove(so); break;
                default: o.m_destroyed = true; break;
            }
        }
        static void TeardownTree(GameObject go, bool active)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (active) Disable(c);
                if (c.m_awoken && !c.m_destroyed) Run(c, "OnDestroy");
            }
            foreach (var ch in go.transform.m_children.ToArray()) TeardownTree(ch.m_gameObject, active && ch.m_gameObject.m_activeSelf);
        }
        static void MarkDestroyed(GameObject go)
        {
            go.m_destroyed = true;
            foreach (var c in go.m_components) ForgetComponent(c);
            foreach (var ch in go.transform.m_children) MarkDestroyed(ch.m_gameObject);
        }
        static void ForgetComponent(Component c)
        {
            c.m_destroyed = true; c.m_on = false;
            Live.Remove(c);
            if (c is MonoBehaviour mb) { StopCoroutines(mb, _ => true); CancelInvokes(mb, null); }
        }
        static void ProcessDestroys()
        {
            for (int i = s_destroyLater.Count - 1; i >= 0; i--)
                if (s_destroyLater[i].at <= Time.s_time) { MarkForDestroy(s_destroyLater[i].o); s_destroyLater.RemoveAt(i); }
            for (int guard = 0; s_toDestroy.Count > 0 && guard < 100; guard++)
            {
                var batch = s_toDestroy.ToArray(); s_toDestroy.Clear();
                foreach (var o in batch) if (o) Guard(() => DestroyNow(o));
            }
        }

        // ---- coroutines & invokes ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var co = new Coroutine { m_owner = owner, m_root = routine, m_method = method };
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }
        static void Step(Coroutine co)
        {
            co.m_wait = null; co.m_waitUntil = 0; co.m_resumeFrame = 0;
            while (!co.m_done)
            {
                var top = co.m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.m_done) return;
                if (!more) { co.m_stack.Pop(); if (co.m_stack.Count == 0) { Finish(co); return; } continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: co.m_waitUntil = Time.s_time + w.m_Seconds; co.m_resumeFrame = Time.frameCount + 1; return;
                    case Coroutine c: co.m_wait = c; return;
                    case AsyncOperation op: co.m_wait = op; return;
                    case IEnumerator e: co.m_stack.Push(e); continue;
                    default: co.m_resumeFrame = Time.frameCount + 1; return;
                }
            }
        }
        static void Finish(Coroutine co) { co.m_done = true; s_coroutines.Remove(co); }
        static bool Ready(Coroutine co) =>
            Time.frameCount >= co.m_resumeFrame && Time.s_time >= co.m_waitUntil - 1e-9 &&
            (co.m_wait is Coroutine c ? c.m_done : co.m_wait is AsyncOperation op ? op.isDone : true);
        static void RunCoroutines()
        {
            foreach (var co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                if (!co.m_owner || !co.m_owner.m_gameObject.activeInHierarchy) { Finish(co); continue; }
                if (Ready(co)) Step(co);
            }
        }
        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> match)
        {
            foreach (var co in s_coroutines.ToArray()) if (co.m_owner == (object)mb && match(co)) Finish(co);
        }
        internal static bool WaitingOnWork => s_coroutines.Any(c => !c.m_done && c.m_wait is AsyncOperation);

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
        {
            if (FindMessageMethod(mb.GetType(), name, null) == null) { Debug.LogError($"Trying to Invoke method: {mb.GetType().Name}.{name} couldn't be called."); return; }
            s_invokes.Add((mb, name, Time.s_time + Math.Max(0f, time), repeat));
        }
        internal static void CancelInvokes(MonoBehaviour mb, string name) => s_invokes.RemoveAll(i => i.mb == (object)mb && (name == null || i.name == name));
        static void RunInvokes()
        {
            foreach (var inv in s_invokes.ToArray())
            {
                if (inv.due > Time.s_time + 1e-9 || !s_invokes.Remove(inv)) continue;
                if (!inv.mb) continue;
                if (inv.repeat > 0f) s_invokes.Add((inv.mb, inv.name, inv.due + inv.repeat, inv.repeat));
                var m = FindMessageMethod(inv.mb.GetType(), inv.name, null);
                if (m != null) Call(inv.mb, m, m.GetParameters().Length == 0 ? null : new object[] { null });
            }
        }

        // ---- scenes (objects) ----
        internal static SceneData SceneForNewObjects => SceneManager.s_building ?? SceneManager.ActiveOrDefault;
        internal static List<GameObject> AllLoadedObjects()
        {
            var list = new List<GameObject>();
            foreach (var s in SceneManager.s_loaded.Append(SceneManager.DontDestroyScene).ToArray())
                foreach (var r in s.roots.ToArray()) list.AddRange(r.SelfAndDescendants(true));
            return list;
        }

        // ---- the frame ----
        static void Each(string method, Func<Component, bool> cond)
        {
            foreach (var c in Live.ToArray())
            {
                if (c.m_destroyed || !cond(c) || !c.m_gameObject.Live) continue;
                var m = Lifecycle(c.GetType(), method);
                if (m != null) Call(c, m, null);
            }
        }
        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var batch = Live.Where(c => c.m_on && !c.m_started && !c.m_destroyed && c.m_gameObject.Live).ToArray();
                if (batch.Length == 0) return;
                foreach (var c in batch)
                {
                    if (!c.m_on || c.m_started || c.m_destroyed) continue;
                    c.m_started = true;
                    var m = Lifecycle(c.GetType(), "Start");
                    if (m == null) continue;
                    var r = Call(c, m, null);
                    if (r is IEnumerator e && c is MonoBehaviour mb && mb) StartCoroutine(mb, e, "Start");
                }
            }
        }
        static void RaiseHost(Action a) { if (a != null) foreach (Action h in a.GetInvocationList()) Guard(h); }

        internal static void FrameOnce()
        {
            EnsureStarted();
            RaiseHost(EngineHost.FrameStartHandlers);
            Time.Advance();
            SceneManager.ProcessOps();
            RunStarts();
            // FixedUpdate runs exactly once per frame, just before Update, and Time.deltaTime is
            // the frame step; in Unity it runs on its own fixed timestep, zero or more times per
            // frame, and deltaTime there reads fixedDeltaTime.
            Each("FixedUpdate", c => c.m_on && c.m_started);
            Each("Update", c => c.m_on && c.m_started);
            RunInvokes();
            RunCoroutines();
            RaiseHost(EngineHost.FrameUpdateHandlers);
            Each("LateUpdate", c => c.m_on && c.m_started);
            Context.Pump();
            ProcessDestroys();
            RaiseHost(EngineHost.FrameEndHandlers);
        }
        internal static bool Busy => EngineHost.PendingWork > 0 || !Context.IsEmpty || SceneManager.HasOps || WaitingOnWork
            || Live.Any(c => c.m_on && !c.m_started && !c.m_destroyed && c.m_gameObject.Live);

        internal static void ResetAll()
        {
            Deferring = 0;
            foreach (var s in SceneManager.s_loaded.Append(SceneManager.DontDestroyScene).ToArray())
                foreach (var r in s.roots.ToArray()) Guard(() => DestroyNow(r));
            foreach (var p in Prefabs) MarkDestroyed(p);
            Prefabs.Clear(); Live.Clear(); ScriptableObjects.Clear();
            s_coroutines.Clear(); s_invokes.Clear(); s_toDestroy.Clear(); s_destroyLater.Clear();
            Context.Clear();
            SceneManager.ResetScenes();
            Time.ResetClock();
        }

        internal static IEnumerable<Component> AllComponents() => AllLoadedObjects().SelectMany(g => g.m_components.ToArray());
    }
}
