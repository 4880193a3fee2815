// Stand-in for DOTween (a Unity plug-in, not available here): the shortcut extensions the
// scripts call (DOFade, DOColor, DOMove, DOMoveX/Y, DOLocalMoveX, DOScale) and DOKill/DOComplete,
// which act on the tweens whose target is the given component.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        /// <summary>Image and TextMeshProUGUI: the colour's alpha.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        /// <summary>Tweens the volume; the end value is clamped to 0..1.</summary>
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            endValue = Mathf.Clamp01(endValue);
            return Float(target, () => target.volume, v => target.volume = v, endValue, duration);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<Color>(target, () => target.color, c => target.color = c,
                endValue, duration, Color.LerpUnclamped, ColorDistance));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.position, p => target.position = p, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.position.x, x =>
            {
                var p = target.position;
                p.x = x;
                target.position = p;
            }, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.position.y, y =>
            {
                var p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localPosition.x, x =>
            {
                var p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, s => target.localScale = s, endValue, duration);
        }

        /// <summary>Kills the tweens whose target is this component (or transform); with complete
        /// they first jump to their end. Returns how many were killed.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillByTarget(target, complete);
        }

        /// <summary>Sends the tweens whose target is this component (or transform) to their end,
        /// firing OnComplete. Returns how many were completed.</summary>
        public static int DOComplete(this Component target)
        {
            return TweenManager.CompleteByTarget(target);
        }

        private static Tweener Float(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var tween = DOTween.To(getter, setter, endValue, duration);
            tween.Target = target;
            return tween;
        }

        private static Tweener Vector(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<Vector3>(target, getter, setter, endValue, duration,
                Vector3.LerpUnclamped, Vector3.Distance));
        }

        /// <summary>Tweens only the alpha of a colour; the other channels are read afresh each
        /// frame, so a colour set meanwhile keeps its hue.</summary>
        private static Tweener Alpha(object target, DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Float(target, () => getter().a, a =>
            {
                var c = getter();
                c.a = a;
                setter(c);
            }, endValue, duration);
        }

        private static float ColorDistance(Color a, Color b)
        {
            var d = b - a;
            return System.MathF.Sqrt(d.r * d.r + d.g * d.g + d.b * d.b + d.a * d.a);
        }
    }
}
