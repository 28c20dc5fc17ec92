// Stand-in for DOTween (DG.Tweening, a tweening library): tweens and sequences stepped by the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        public object target;
        public bool isIndependentUpdate;
        public TweenCallback onComplete, onUpdate, onKill, onStart;
        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease easeType = DOTween.defaultEaseType;
        internal bool autoKill = DOTween.defaultAutoKill, active = true, playing = true, started, completed;
        internal float position;
        internal Sequence parent;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : delay + duration * Math.Max(1, loops);
        internal int LoopCount => parent != null && loops < 0 ? 1 : Math.Max(1, loops);

        // Moves to time (seconds from the tween's start, delay included); negative = not reached yet.
        internal void Goto(float time)
        {
            if (time < delay) { completed = false; if (started) Apply(0, 0); return; }
            if (!started) { started = true; Startup(); DOTween.Fire(onStart); }
            float full = parent != null || loops >= 0 ? delay + duration * LoopCount : float.PositiveInfinity;
            bool reached = time >= full;
            if (reached && completed) return;
            float local = time - delay;
            int loop; float inLoop;
            if (reached) { loop = LoopCount - 1; inLoop = duration; }
            else if (duration <= 0) { loop = 0; inLoop = 0; }
            else { loop = (int)(local / duration); inLoop = local - loop * duration; }
            Apply(inLoop, loop);
            DOTween.Fire(onUpdate);
            if (reached && !completed) { completed = true; DOTween.Fire(onComplete); }
            else if (!reached) completed = false;
        }

        internal float Fraction(float inLoop, int loop)
        {
            float raw = duration <= 0 ? 1f : Mathf.Clamp01(inLoop / duration);
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) raw = 1f - raw;
            return EaseFunctions.Evaluate(easeType, raw);
        }

        internal virtual void Startup() { }
        internal abstract void Apply(float inLoop, int loop);
        internal virtual void ResetNested() { completed = false; }
        internal virtual bool TargetLost() => target is UnityEngine.Object o && o == null;

        internal void DoKill()
        {
            if (!active) return;
            active = false; playing = false;
            DOTween.Remove(this);
            if (this is Sequence s) s.KillChildren();
            DOTween.Fire(onKill);
        }
    }

    public abstract class Tweener : Tween { }

    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> getter; readonly Action<T> setter; readonly Func<T, T, float, T> lerp;
        readonly Func<T, T> endFromStart;
        T start, end;
        internal ValueTweener(Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp, Func<T, T> endFromStart = null)
        { this.getter = getter; this.setter = setter; this.end = end; this.duration = duration; this.lerp = lerp; this.endFromStart = endFromStart; }
        internal override void Startup() { start = getter(); if (endFromStart != null) end = endFromStart(start); }
        internal override void Apply(float inLoop, int loop)
        {
            if (TargetLost()) return;
            float t = Fraction(inLoop, loop);
            if (loopType == LoopType.Incremental) t += loop;
            setter(lerp(start, end, t));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(Tween tween, float at)> items = new List<(Tween, float)>();
        internal float lastInsert;
        int lastLoop = -1;
        internal Sequence() { easeType = Ease.Linear; }

        internal Sequence Add(Tween t, float at, bool moveInsert = true)
        {
            if (t == null || t.parent != null || t == this) return this;
            DOTween.Remove(t);
            t.parent = this; t.playing = false;
            items.Add((t, at));
            if (moveInsert) lastInsert = at;
            duration = Math.Max(duration, at + t.delay + t.duration * t.LoopCount);
            return this;
        }

        internal override void Apply(float inLoop, int loop)
        {
            if (lastLoop >= 0 && loop != lastLoop)
            {
                GotoChildren(loopType == LoopType.Yoyo && (lastLoop & 1) == 1 ? 0 : duration);
                foreach (var i in items) i.tween.ResetNested();
            }
            lastLoop = loop;
            GotoChildren(Fraction(inLoop, loop) * duration);
        }

        void GotoChildren(float time) { foreach (var i in items) if (i.tween.active) i.tween.Goto(time - i.at); }
        internal override void ResetNested() { base.ResetNested(); lastLoop = -1; foreach (var i in items) i.tween.ResetNested(); }
        internal override bool TargetLost()
        {
            if (base.TargetLost()) return true;
            foreach (var i in items) if (i.tween.TargetLost()) return true;
            return false;
        }
        internal void KillChildren() { foreach (var i in items) { i.tween.active = false; DOTween.Fire(i.tween.onKill); } }
    }
}
