// Stand-in for DOTween's settings, control and shortcut extension methods (DG.Tweening).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.easeType = ease == Ease.Unset ? DOTween.defaultEaseType : ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }

        static bool Open(Sequence s) => s != null && s.active && !s.started;
        public static Sequence Join(this Sequence s, Tween t) => Open(s) ? s.Add(t, LastInsert(s)) : s;
        static float LastInsert(Sequence s) => s.lastInsert;
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.parent != null) return;
            if (complete) t.Complete();
            t.DoKill();
        }
        public static void Complete(this Tween t)
        {
            if (t == null || !t.active || t.parent != null || t.loops < 0) return;
            t.position = t.FullDuration;
            DOTween.Step(t);
        }
        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing;
    }

    public static class ShortcutExtensions
    {
        static Tweener To<TV>(object target, Func<TV> getter, Action<TV> setter, TV end, float duration, Func<TV, TV, float, TV> lerp)
        {
            var t = DOTween.Add(new ValueTweener<TV>(getter, setter, end, duration, lerp));
            t.target = target;
            return t;
        }
        static Tweener Axis(object target, Func<float> getter, Action<float> setter, float end, float duration) => To(target, getter, setter, end, duration, Lerp.Float);

        /// <summary>
        /// The snapping argument of DOMove, DOAnchorPos and DOAnchorPosY is ignored here; DOTween
        /// rounds the tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform tr, Vector3 endValue, float duration, bool snapping = false) => To(tr, () => tr.position, v => tr.position = v, endValue, duration, Lerp.V3);
        public static Tweener DORotateQuaternion(this Transform tr, Quaternion endValue, float duration) => To(tr, () => tr.rotation, v => tr.rotation = v, endValue, duration, Lerp.Rot);

        public static Tweener DOAnchorPos(this RectTransform rt, Vector2 endValue, float duration, bool snapping = false) => To(rt, () => rt.anchoredPosition, v => rt.anchoredPosition = v, endValue, duration, Lerp.V2);
        public static Tweener DOAnchorPosY(this RectTransform rt, float endValue, float duration, bool snapping = false) => Axis(rt, () => rt.anchoredPosition.y, v => { var p = rt.anchoredPosition; p.y = v; rt.anchoredPosition = p; }, endValue, duration);


    }
}
