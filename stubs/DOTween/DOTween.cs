// Stand-in for DOTween (DG.Tweening): the tween manager, stepped from EngineHost.OnFrameUpdate with Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{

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
                // Only the per-frame update is run, using unscaled time when isIndependentUpdate
                // is set; DOTween also offers late, fixed and manual update types.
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

    }

    internal static class Lerp
    {
        internal static float Float(float a, float b, float t) => a + (b - a) * t;
        internal static Vector2 V2(Vector2 a, Vector2 b, float t) => new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        internal static Vector3 V3(Vector3 a, Vector3 b, float t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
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
