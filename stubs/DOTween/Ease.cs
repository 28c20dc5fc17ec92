// Stand-in for DOTween's Ease enum and its easing equations (DG.Tweening), written from the standard Penner curves.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
    }

    public static class EaseFunctions
    {
        /// <summary>
        /// The overshoot and the elastic periods are fixed in this stub; DOTween's SetEase can also
        /// take an overshoot or amplitude and a period.
        /// </summary>
        const float Back = 1.70158f;

        static float Pow(float t, int p) => (float)Math.Pow(t, p);
        static float In(float t, int p) => Pow(t, p);
        static float Out(float t, int p) => 1 - Pow(1 - t, p);
        static float InOut(float t, int p) => t < 0.5f ? Pow(2 * t, p) / 2 : 1 - Pow(2 - 2 * t, p) / 2;

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d; return n * t * t + 0.984375f;
        }

        static float Elastic(float t, float period) =>
            (float)(-Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1 - period / 4) * (2 * Math.PI) / period));

        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0) return ease == Ease.INTERNAL_Zero ? 1 : 0;
            if (t >= 1) return 1;
            switch (ease)
            {
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1) / 2;
                case Ease.InQuad: return In(t, 2);
                case Ease.Unset:
                case Ease.OutQuad: return Out(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo: return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : (2 - (float)Math.Pow(2, -20 * t + 10)) / 2;
                case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc: return t < 0.5f ? (1 - (float)Math.Sqrt(1 - 4 * t * t)) / 2 : ((float)Math.Sqrt(1 - (2 - 2 * t) * (2 - 2 * t)) + 1) / 2;
                case Ease.InElastic: return Elastic(t, 0.3f);
                case Ease.OutElastic: return 1 - Elastic(1 - t, 0.3f);
                case Ease.InOutElastic: return t < 0.5f ? Elastic(2 * t, 0.45f) / 2 : 1 - Elastic(2 - 2 * t, 0.45f) / 2;
                case Ease.InBack: return t * t * ((Back + 1) * t - Back);
                case Ease.OutBack: { float u = t - 1; return u * u * ((Back + 1) * u + Back) + 1; }
                case Ease.InOutBack:
                {
                    const float b = Back * 1.525f;
                    return t < 0.5f ? (2 * t) * (2 * t) * ((b + 1) * 2 * t - b) / 2 : ((2 * t - 2) * (2 * t - 2) * ((b + 1) * (2 * t - 2) + b) + 2) / 2;
                }
                case Ease.InBounce: return 1 - OutBounce(1 - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1 - OutBounce(1 - 2 * t)) / 2 : (1 + OutBounce(2 * t - 1)) / 2;
                case Ease.INTERNAL_Zero: return 1;
                // Flash, InFlash, OutFlash, InOutFlash and INTERNAL_Custom fall through to linear
                // here; DOTween has its own flash curves and evaluates the custom curve or
                // function for INTERNAL_Custom.
                default: return t;
            }
        }
    }
}
