// Stand-in for Unity's Coroutine, yield instructions, AsyncOperation, Time and ScriptableObject (UnityEngine core module).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal string m_method;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal double m_waitUntil;
        internal int m_resumeFrame;
        internal bool m_endOfFrame, m_done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double m_until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0) m_until = Time.s_unscaledTime + waitTime;
                if (Time.s_unscaledTime < m_until) return true;
                m_until = -1; return false;
            }
        }
        public override void Reset() => m_until = -1;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => !m_predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => m_predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> m_completed;
        bool m_allow = true;
        public bool isDone { get; private set; }
        public float progress { get; protected internal set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get => m_allow; set => m_allow = value; }
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value?.Invoke(this); else m_completed += value; }
            remove => m_completed -= value;
        }
        protected internal void SetDone()
        {
            if (!Engine.IsMainThread) { Engine.Context.Post(_ => SetDone(), null); return; }
            if (isDone) return;
            isDone = true; progress = 1f;
            var c = m_completed; m_completed = null;
            if (c != null) foreach (Action<AsyncOperation> h in c.GetInvocationList()) Engine.Guard(() => h(this));
        }
    }

    public static class Time
    {
        internal static double s_time, s_unscaledTime, s_levelLoad;
        internal const float Step = 1f / 60f;
        public static float time => (float)s_time;
        public static double timeAsDouble => s_time;
        public static float unscaledTime => (float)s_unscaledTime;
        public static double unscaledTimeAsDouble => s_unscaledTime;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float smoothDeltaTime => deltaTime;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime => (float)s_time;
        public static float fixedUnscaledTime => (float)s_unscaledTime;
        public static float fixedUnscaledDeltaTime => Step;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup => (float)s_unscaledTime;
        public static double realtimeSinceStartupAsDouble => s_unscaledTime;
        public static float timeSinceLevelLoad => (float)(s_time - s_levelLoad);
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Step; deltaTime = Step * timeScale;
            s_unscaledTime += Step; s_time += (double)Step * timeScale;
        }
        internal static void ResetClock() { s_time = s_unscaledTime = s_levelLoad = 0; frameCount = 0; deltaTime = unscaledDeltaTime = 0; timeScale = 1f; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(string className)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var t in a.GetTypes())
                    if (t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t)) return CreateInstance(t);
            return null;
        }
        public static ScriptableObject CreateInstance(Type type) => CreateInstance(type, null);
        // Used by loaders (Resources): fills the asset's data before Awake/OnEnable run, as Unity's deserializer does.
        internal static ScriptableObject CreateInstance(Type type, Action<ScriptableObject> populate)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            populate?.Invoke(so);
            Engine.ScriptableCreated(so);
            return so;
        }
        public void SetDirty() { }
    }
}
