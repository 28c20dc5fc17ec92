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
        internal bool m_done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }

    public class AsyncOperation : YieldInstruction
    {
        bool m_allow = true;
        public bool isDone { get; private set; }
        public bool allowSceneActivation { get => m_allow; set => m_allow = value; }
        protected internal void SetDone()
        {
            if (!Engine.IsMainThread) { Engine.Context.Post(_ => SetDone(), null); return; }
            if (isDone) return;
            isDone = true;
        }
    }

    public static class Time
    {
        internal static double s_time;
        internal const float Step = 1f / 60f;
        public static float time => (float)s_time;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Each frame moves the clock a fixed 1/60 s, scaled by timeScale, whereas Unity measures
        /// the real time between frames, so deltaTime here never varies with load.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Step; deltaTime = Step * timeScale;
            s_time += (double)Step * timeScale;
        }
        internal static void ResetClock() { s_time = 0; frameCount = 0; deltaTime = unscaledDeltaTime = 0; timeScale = 1f; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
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
    }
}
