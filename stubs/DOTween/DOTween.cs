// Stand-in for DOTween (DG.Tweening): the tween manager, stepped from EngineHost.OnFrameUpdate with Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultAutoKill = true;
        static readonly List<Tween> roots = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            EngineHost.OnFrameUpdate -= Update;
            EngineHost.OnFrameUpdate += Update;
            roots.Add(t);
            return t;
        }
        internal static void Remove(Tween t) => roots.Remove(t);

        internal static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogWarning("DOTween: an error inside a tween callback was caught: " + e); }
        }

        static void Update()
        {
            foreach (var t in roots.ToArray())
            {
                if (!t.active) continue;
                if (t.TargetLost()) { t.DoKill(); continue; }
                if (!t.playing) continue;
                t.position += t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                Step(t);
            }
        }

        internal static void Step(Tween t)
        {
            float full = t.FullDuration;
            if (t.position > full) t.position = full;
            try { t.Goto(t.position); }
            catch (Exception e) { Debug.LogWarning("DOTween: tween killed after an error: " + e); t.DoKill(); return; }
            if (t.completed && !float.IsInfinity(full) && t.active) { if (t.autoKill) t.DoKill(); else t.playing = false; }
        }

        public static Sequence Sequence() => Add(new Sequence());

        static Tweener Make<T>(Func<T> g, Action<T> s, T end, float d, Func<T, T, float, T> lerp) => Add(new ValueTweener<T>(g, s, end, d, lerp));
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) => Make(() => getter(), v => setter(v), endValue, duration, Lerp.Float);
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) => Make(() => getter(), v => setter(v), endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t));
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) => Make(() => getter(), v => setter(v), endValue, duration, Lerp.V2);
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) => Make(() => getter(), v => setter(v), endValue, duration, Lerp.V3);
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) => Make(() => getter(), v => setter(v), endValue, duration, Lerp.Col);
        public static Tweener To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Quaternion endValue, float duration) => Make(() => getter(), v => setter(v), endValue, duration, Lerp.Rot);

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in roots.ToArray())
                if (t.active && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId))) { t.Kill(complete); n++; }
            return n;
        }
        public static int KillAll(bool complete = false)
        {
            var all = roots.ToArray();
            foreach (var t in all) t.Kill(complete);
            return all.Length;
        }
        public static int Complete(object targetOrId)
        {
            int n = 0;
            foreach (var t in roots.ToArray())
                if (t.active && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId))) { t.Complete(); n++; }
            return n;
        }
        public static bool IsTweening(object targetOrId)
        {
            foreach (var t in roots) if (t.active && t.playing && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId))) return true;
            return false;
        }
        public static int TotalPlayingTweens() { int n = 0; foreach (var t in roots) if (t.active && t.playing) n++; return n; }
    }

    internal static class Lerp
    {
        internal static float Float(float a, float b, float t) => a + (b - a) * t;
        internal static Vector2 V2(Vector2 a, Vector2 b, float t) => new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        internal static Vector3 V3(Vector3 a, Vector3 b, float t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        internal static Color Col(Color a, Color b, float t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        internal static Quaternion Rot(Quaternion a, Quaternion b, float t)
        {
            double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            double bx = b.x, by = b.y, bz = b.z, bw = b.w;
            if (dot < 0) { dot = -dot; bx = -bx; by = -by; bz = -bz; bw = -bw; }
            double wa, wb;
            if (dot > 0.9995) { wa = 1 - t; wb = t; }
            else { double th = Math.Acos(dot), sn = Math.Sin(th); wa = Math.Sin((1 - t) * th) / sn; wb = Math.Sin(t * th) / sn; }
            double x = wa * a.x + wb * bx, y = wa * a.y + wb * by, z = wa * a.z + wb * bz, w = wa * a.w + wb * bw;
            double len = Math.Sqrt(x * x + y * y + z * z + w * w);
            if (len < 1e-9) return b;
            return new Quaternion((float)(x / len), (float)(y / len), (float)(z / len), (float)(w / len));
        }
    }
}
