// Stand-in for DOTween's settings and shortcut extensions (loops, ease, unscaled update, delay, completion; scale, local x, anchored position, colour and fade tweens; rewind, kill).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.Loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            t.LoopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.Ease = ease;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.Unscaled = isIndependentUpdate;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.Delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            // In this stub a null action throws here, because its Invoke is taken at once. DOTween
            // stores the callback as given, so there a null clears it.
            t.Completed = action.Invoke;
            return t;
        }
    }

    public delegate void TweenCallback();

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.To(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Tweener.To(target, () => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Tweener.To(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Tweener.To(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweener.To(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Tweener.To(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
        }

        /// <summary>Sends the tweens of this target back to their start and stops them; gives how many.</summary>
        public static int DORewind(this Component target, bool includeDelay = true)
        {
            var tweens = TweenManager.Tweens.FindAll(t => t.Target == (object)target);
            foreach (var t in tweens) t.Rewind(includeDelay);
            return tweens.Count;
        }

        /// <summary>Stops the tweens of this target and drops them; gives how many.</summary>
        public static int DOKill(this Component target)
        {
            // DOTween's DOKill also takes a complete flag that finishes the tweens first. This
            // stub has no such flag and only drops them, as DOTween does by default, calling no
            // callbacks.
            return TweenManager.Tweens.RemoveAll(t => t.Target == (object)target);
        }
    }
}
