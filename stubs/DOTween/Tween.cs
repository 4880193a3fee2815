// Stand-in for DOTween (a Unity plug-in, not available here): Tween and Tweener, their chained
// settings (SetEase, SetDelay, SetUpdate, SetSpeedBased, SetLoops, SetTarget, OnComplete), the control
// methods (Play, Kill, IsActive, WaitForCompletion) and the CustomYieldInstruction that waits.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>A tween: after its delay it reads the start value, then moves the value towards
    /// the end along its ease each frame, loop after loop; at the end it fires OnComplete once and
    /// kills itself (DOTween's autoKill).</summary>
    public abstract class Tween
    {
        internal object Target;
        internal float Duration;
        internal float Delay;
        internal bool IsIndependentUpdate;
        internal bool IsSpeedBased;
        internal int Loops = 1;
        internal Ease EaseType;
        internal AnimationCurve EaseCurve;
        internal TweenCallback OnCompleteCallback;
        internal bool Active = true;
        internal bool IsComplete;
        internal bool CreationLocked;

        private bool _delayComplete;
        private bool _startupDone;
        private float _delayElapsed;
        private float _position;
        private int _completedLoops;

        internal Tween()
        {
            EaseType = DOTween.defaultEaseType;
        }

        /// <summary>Reads the start value; a speed-based tween turns its speed into a
        /// duration.</summary>
        internal abstract void Startup();

        /// <summary>Sets the target's value at this eased fraction between start and end.</summary>
        internal abstract void Apply(float easedFraction);

        internal void Advance(float delta)
        {
            CreationLocked = true;
            if (!_delayComplete)
            {
                _delayElapsed += delta;
                if (_delayElapsed < Delay) return;
                delta = _delayElapsed - Delay;
                _delayComplete = true;
            }
            EnsureStartup();
            if (Duration <= 0f)
            {
                if (Loops == -1)
                {
                    Goto(1f);
                    return;
                }
                Finish();
                return;
            }
            _position += delta;
            while (_position >= Duration)
            {
                if (Loops != -1 && _completedLoops + 1 >= Loops)
                {
                    Finish();
                    return;
                }
                _completedLoops++;
                _position -= Duration;
            }
            Goto(_position / Duration);
        }

        private void EnsureStartup()
        {
            if (_startupDone) return;
            _startupDone = true;
            Startup();
        }

        private void Goto(float fraction)
        {
            Apply(EaseManager.Evaluate(EaseType, EaseCurve, fraction));
        }

        private void Finish()
        {
            Goto(1f);
            IsComplete = true;
            Deactivate();
            if (OnCompleteCallback == null) return;
            try
            {
                OnCompleteCallback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal void Deactivate()
        {
            Active = false;
            TweenManager.Remove(this);
        }

        /// <summary>Jumps to the end and fires OnComplete; no effect on infinite loops.</summary>
        internal bool CompleteTween()
        {
            if (!Active || Loops == -1) return false;
            CreationLocked = true;
            EnsureStartup();
            Finish();
            return true;
        }

        internal void KillTween(bool complete)
        {
            if (!Active) return;
            if (complete) CompleteTween();
            Deactivate();
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }

    /// <summary>A tween of one value through a getter and a setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        private readonly T _endValue;
        private readonly Func<T, T, float, T> _lerp;
        private readonly Func<T, T, float> _distance;
        private T _startValue;

        public ValueTweener(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, float> distance)
        {
            Target = target;
            Duration = duration;
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _lerp = lerp;
            _distance = distance;
        }

        internal override void Startup()
        {
            _startValue = _getter();
            if (!IsSpeedBased) return;
            // Duration holds the speed (units per second) until now.
            var distance = _distance(_startValue, _endValue);
            Duration = distance == 0f ? 0f : Math.Abs(distance / Duration);
        }

        internal override void Apply(float easedFraction)
        {
            _setter(_lerp(_startValue, _endValue, easedFraction));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t == null || !t.Active) return t;
            t.EaseType = ease;
            t.EaseCurve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t == null || !t.Active) return t;
            t.EaseCurve = animCurve;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null || !t.Active || t.CreationLocked) return t;
            t.Delay = delay;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t == null || !t.Active) return t;
            t.IsIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            if (t == null || !t.Active || t.CreationLocked) return t;
            t.IsSpeedBased = true;
            return t;
        }

        /// <summary>-1 loops forever (each loop restarts); 0 counts as 1.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t == null || !t.Active || t.CreationLocked) return t;
            t.Loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            return t;
        }

        /// <summary>The object that DOKill and DOComplete find the tween by.</summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t == null || !t.Active) return t;
            t.Target = target;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null || !t.Active) return t;
            t.OnCompleteCallback = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Tweens play from their creation (DOTween's autoPlay), so this only hands the
        /// tween back.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        /// <summary>Kills the tween; with complete it first jumps to the end and fires
        /// OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null) return;
            t.KillTween(complete);
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.Active;
        }

        /// <summary>A yield instruction for a coroutine: it waits until the tween completes or is
        /// killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new DOTweenCYInstruction.WaitForCompletion(t);
        }
    }

    public static class DOTweenCYInstruction
    {
        public class WaitForCompletion : CustomYieldInstruction
        {
            private readonly Tween _tween;

            public WaitForCompletion(Tween tween)
            {
                _tween = tween;
            }

            public override bool keepWaiting
            {
                get { return _tween != null && _tween.Active && !_tween.IsComplete; }
            }
        }
    }
}
