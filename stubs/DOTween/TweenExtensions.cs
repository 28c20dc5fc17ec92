// Stand-in for DOTween's settings, control and shortcut extension methods (DG.Tweening).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.easeType = ease == Ease.Unset ? DOTween.defaultEaseType : ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null && !t.started) t.delay = Math.Max(0, delay); return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { if (t != null && !t.started) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; } return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (t != null) t.isIndependentUpdate = isIndependentUpdate; return t; }
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween => t.SetUpdate(isIndependentUpdate);
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { if (t != null) t.autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { if (t != null) t.id = id; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (t != null) t.target = target; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onKill = action; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPlay = action; return t; }

        static bool Open(Sequence s) => s != null && s.active && !s.started;
        public static Sequence Append(this Sequence s, Tween t) => Open(s) ? s.Add(t, s.duration) : s;
        public static Sequence Join(this Sequence s, Tween t) => Open(s) ? s.Add(t, LastInsert(s)) : s;
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => Open(s) ? s.Add(t, atPosition) : s;
        public static Sequence AppendInterval(this Sequence s, float interval) => Open(s) ? s.AddInterval(interval) : s;
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => Open(s) ? s.Add(new CallbackTween(callback), s.duration, false) : s;
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) => Open(s) ? s.Add(new CallbackTween(callback), atPosition, false) : s;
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
        public static bool IsComplete(this Tween t) => t != null && t.active && t.completed;
        public static float Duration(this Tween t, bool includeLoops = true) => t == null ? 0 : includeLoops ? t.FullDuration - t.delay : t.duration;
        public static float Elapsed(this Tween t) => t == null ? 0 : Math.Max(0, t.position - t.delay);
        public static T Play<T>(this T t) where T : Tween { if (t != null && t.active && t.parent == null && !t.playing) { t.playing = true; DOTween.Fire(t.onPlay); } return t; }
        public static T Pause<T>(this T t) where T : Tween { if (t != null && t.parent == null) t.playing = false; return t; }
        public static void Restart(this Tween t)
        {
            if (t == null || !t.active || t.parent != null) return;
            t.ResetNested(); t.position = 0; t.playing = true;
            DOTween.Step(t);
        }
        public static void Rewind(this Tween t)
        {
            if (t == null || !t.active || t.parent != null) return;
            t.ResetNested(); t.position = 0; t.playing = false;
            if (t.started) t.Goto(0);
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener T<TV>(object target, Func<TV> g, Action<TV> s, TV end, float d, Func<TV, TV, float, TV> lerp)
        {
            var t = DOTween.Add(new ValueTweener<TV>(g, s, end, d, lerp));
            t.target = target;
            return t;
        }
        static Tweener Axis(object target, Func<float> g, Action<float> s, float end, float d) => T(target, g, s, end, d, Lerp.Float);

        public static Tweener DOMove(this Transform tr, Vector3 endValue, float duration, bool snapping = false) => T(tr, () => tr.position, v => tr.position = v, endValue, duration, Lerp.V3);
        public static Tweener DOMoveX(this Transform tr, float endValue, float duration, bool snapping = false) => Axis(tr, () => tr.position.x, v => { var p = tr.position; p.x = v; tr.position = p; }, endValue, duration);
        public static Tweener DOMoveY(this Transform tr, float endValue, float duration, bool snapping = false) => Axis(tr, () => tr.position.y, v => { var p = tr.position; p.y = v; tr.position = p; }, endValue, duration);
        public static Tweener DOMoveZ(this Transform tr, float endValue, float duration, bool snapping = false) => Axis(tr, () => tr.position.z, v => { var p = tr.position; p.z = v; tr.position = p; }, endValue, duration);
        public static Tweener DOLocalMove(this Transform tr, Vector3 endValue, float duration, bool snapping = false) => T(tr, () => tr.localPosition, v => tr.localPosition = v, endValue, duration, Lerp.V3);
        public static Tweener DOLocalMoveY(this Transform tr, float endValue, float duration, bool snapping = false) => Axis(tr, () => tr.localPosition.y, v => { var p = tr.localPosition; p.y = v; tr.localPosition = p; }, endValue, duration);
        public static Tweener DORotate(this Transform tr, Vector3 endValue, float duration) => tr.DORotateQuaternion(Quaternion.Euler(endValue), duration);
        public static Tweener DOLocalRotate(this Transform tr, Vector3 endValue, float duration) => tr.DOLocalRotateQuaternion(Quaternion.Euler(endValue), duration);
        public static Tweener DORotateQuaternion(this Transform tr, Quaternion endValue, float duration) => T(tr, () => tr.rotation, v => tr.rotation = v, endValue, duration, Lerp.Rot);
        public static Tweener DOLocalRotateQuaternion(this Transform tr, Quaternion endValue, float duration) => T(tr, () => tr.localRotation, v => tr.localRotation = v, endValue, duration, Lerp.Rot);
        public static Tweener DOScale(this Transform tr, Vector3 endValue, float duration) => T(tr, () => tr.localScale, v => tr.localScale = v, endValue, duration, Lerp.V3);
        public static Tweener DOScale(this Transform tr, float endValue, float duration) => tr.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOAnchorPos(this RectTransform rt, Vector2 endValue, float duration, bool snapping = false) => T(rt, () => rt.anchoredPosition, v => rt.anchoredPosition = v, endValue, duration, Lerp.V2);
        public static Tweener DOAnchorPosX(this RectTransform rt, float endValue, float duration, bool snapping = false) => Axis(rt, () => rt.anchoredPosition.x, v => { var p = rt.anchoredPosition; p.x = v; rt.anchoredPosition = p; }, endValue, duration);
        public static Tweener DOAnchorPosY(this RectTransform rt, float endValue, float duration, bool snapping = false) => Axis(rt, () => rt.anchoredPosition.y, v => { var p = rt.anchoredPosition; p.y = v; rt.anchoredPosition = p; }, endValue, duration);
        public static Tweener DOSizeDelta(this RectTransform rt, Vector2 endValue, float duration, bool snapping = false) => T(rt, () => rt.sizeDelta, v => rt.sizeDelta = v, endValue, duration, Lerp.V2);

        public static Tweener DOFade(this CanvasGroup cg, float endValue, float duration) => Axis(cg, () => cg.alpha, v => cg.alpha = v, endValue, duration);
        public static Tweener DOFade(this Graphic img, float endValue, float duration) => Axis(img, () => img.color.a, v => { var c = img.color; c.a = v; img.color = c; }, endValue, duration);
        public static Tweener DOColor(this Graphic img, Color endValue, float duration) => T(img, () => img.color, v => img.color = v, endValue, duration, Lerp.Col);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOComplete(this Component target) => DOTween.Complete(target);
    }
}
