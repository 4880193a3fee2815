// Stand-in for DOTween (a Unity plug-in, not available here): the DOTween entry point, the Ease
// enum, the callback and getter/setter delegates, the easing formulas and the
// manager that advances every live tween once a frame on the engine stand-in's clock.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        OutSine,
        InQuad,
        OutQuad,
        InOutCirc,
        InBounce,
        InOutBounce
    }

    public static class DOTween
    {
        /// <summary>The ease a new tween gets (DOTween's default is OutQuad).</summary>
        public static Ease defaultEaseType = Ease.OutQuad;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<float>(null, getter, setter, endValue, duration,
                Mathf.LerpUnclamped, (a, b) => Mathf.Abs(b - a)));
        }
    }

    /// <summary>Robert Penner's easing equations on a normalised time (0..1), as DOTween's
    /// EaseManager computes them; a custom AnimationCurve is read across its own time span.</summary>
    internal static class EaseManager
    {
        private const float HalfPi = (float)(Math.PI / 2);

        public static float Evaluate(Ease ease, AnimationCurve curve, float t)
        {
            if (curve != null) return EvaluateCurve(curve, t);
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutSine:
                    return Mathf.Sin(t * HalfPi);
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutCirc:
                    t *= 2f;
                    if (t < 1f) return -0.5f * (MathF.Sqrt(1f - t * t) - 1f);
                    t -= 2f;
                    return 0.5f * (MathF.Sqrt(1f - t * t) + 1f);
                case Ease.InBounce:
                    return 1f - OutBounce(1f - t);
                case Ease.InOutBounce:
                    if (t < 0.5f) return (1f - OutBounce(1f - 2f * t)) * 0.5f;
                    return OutBounce(2f * t - 1f) * 0.5f + 0.5f;
                default:
                    // OutQuad, and Unset (DOTween's fallback is OutQuad too).
                    return -t * (t - 2f);
            }
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }

        private static float EvaluateCurve(AnimationCurve curve, float t)
        {
            if (curve.length == 0) return t;
            var keys = curve.keys;
            return curve.Evaluate(t * keys[keys.Length - 1].time);
        }
    }

    /// <summary>Holds the live tweens and advances them after Update each frame (scaled time, or
    /// unscaled time for SetUpdate(true)); a tween whose target was destroyed is killed quietly,
    /// as DOTween's safe mode does.</summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        static TweenManager()
        {
            PlayerLoop.AfterUpdate += Update;
            PlayerLoop.Resetting += Clear;
        }

        public static T Add<T>(T tween) where T : Tween
        {
            _tweens.Add(tween);
            return tween;
        }

        public static void Remove(Tween tween)
        {
            _tweens.Remove(tween);
        }

        private static void Clear()
        {
            foreach (var tween in _tweens) tween.Active = false;
            _tweens.Clear();
            DOTween.defaultEaseType = Ease.OutQuad;
        }

        private static bool TargetDestroyed(Tween tween)
        {
            return tween.Target is UnityEngine.Object o && o == null;
        }

        private static void Update()
        {
            foreach (var tween in _tweens.ToArray())
            {
                if (!tween.Active) continue;
                if (TargetDestroyed(tween))
                {
                    tween.Deactivate();
                    continue;
                }
                var delta = tween.IsIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                try
                {
                    tween.Advance(delta);
                }
                catch (Exception e)
                {
                    // Safe mode: a tween whose getter or setter throws is killed, with a warning.
                    Debug.LogWarning("DOTween safe mode: a tween was killed because it threw: " + e.Message);
                    tween.Deactivate();
                }
            }
        }

        public static int KillByTarget(object target, bool complete)
        {
            var count = 0;
            foreach (var tween in _tweens.ToArray())
            {
                if (!tween.Active || !ReferenceEquals(tween.Target, target)) continue;
                tween.KillTween(complete);
                count++;
            }
            return count;
        }

        public static int CompleteByTarget(object target)
        {
            var count = 0;
            foreach (var tween in _tweens.ToArray())
            {
                if (!tween.Active || !ReferenceEquals(tween.Target, target)) continue;
                if (tween.CompleteTween()) count++;
            }
            return count;
        }
    }
}
