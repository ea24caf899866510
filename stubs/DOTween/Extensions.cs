// Stand-in for DOTween's tween settings and control extensions and its eases.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart,
        InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc, InElastic, OutElastic,
        InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero
    }

    internal static class EaseCurve
    {
        private static float Pow(float b, float e) { return (float)Math.Pow(b, e); }
        private static float Sin(float x) { return (float)Math.Sin(x); }
        /// <summary>
        /// S is the Back overshoot, fixed here, while DOTween lets each tween set it.
        /// </summary>
        private const float Pi = (float)Math.PI, S = 1.70158f;

        private static float Bounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }

        private static float InOut(Func<float, float> fIn, float t) { return t < 0.5f ? fIn(t * 2f) / 2f : 1f - fIn((1f - t) * 2f) / 2f; }

        // The eased fraction (0..1, may overshoot for Back and Elastic) at fraction t of the way.
        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Pi / 2f);
                case Ease.OutSine: return Sin(t * Pi / 2f);
                case Ease.InOutSine: return -((float)Math.Cos(Pi * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.Unset: case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad: return InOut(x => x * x, t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - Pow(1f - t, 3f);
                case Ease.InOutCubic: return InOut(x => x * x * x, t);
                case Ease.InQuart: return Pow(t, 4f);
                case Ease.OutQuart: return 1f - Pow(1f - t, 4f);
                case Ease.InOutQuart: return InOut(x => Pow(x, 4f), t);
                case Ease.InQuint: return Pow(t, 5f);
                case Ease.OutQuint: return 1f - Pow(1f - t, 5f);
                case Ease.InOutQuint: return InOut(x => Pow(x, 5f), t);
                case Ease.InExpo: return Pow(2f, 10f * (t - 1f));
                case Ease.OutExpo: return 1f - Pow(2f, -10f * t);
                case Ease.InOutExpo: return InOut(x => Pow(2f, 10f * (x - 1f)), t);
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc: return InOut(x => 1f - (float)Math.Sqrt(1f - x * x), t);
                case Ease.InElastic: return -Pow(2f, 10f * t - 10f) * Sin((t * 10f - 10.75f) * (2f * Pi / 3f));
                case Ease.OutElastic: return Pow(2f, -10f * t) * Sin((t * 10f - 0.75f) * (2f * Pi / 3f)) + 1f;
                case Ease.InOutElastic: return InOut(x => -Pow(2f, 10f * x - 10f) * Sin((x * 10f - 10.75f) * (2f * Pi / 3f)), t);
                case Ease.InBack: return t * t * ((S + 1f) * t - S);
                case Ease.OutBack: t -= 1f; return t * t * ((S + 1f) * t + S) + 1f;
                case Ease.InOutBack: return InOut(x => x * x * ((S + 1f) * x - S), t);
                case Ease.InBounce: return 1f - Bounce(1f - t);
                case Ease.OutBounce: return Bounce(t);
                case Ease.InOutBounce: return InOut(x => 1f - Bounce(1f - x), t);
                case Ease.INTERNAL_Zero: return 1f;
                // The Flash eases land here and move linearly, unlike DOTween, where they flash
                // back and forth.
                default: return t;
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { if (t != null && !t.started) t.speedBased = isSpeedBased; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
    }
}
