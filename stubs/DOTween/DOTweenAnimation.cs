// Stand-in for DOTween Pro's DOTweenAnimation: a tween set up in the editor (type, target, end value, duration, ease) that the play calls run.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType { Scale, Fade, Color }

        public AnimationType animationType;
        public Component target;
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool isIndependentUpdate;
        public Vector3 endValueV3 = Vector3.one;
        public float endValueFloat;
        public Color endValueColor = Color.white;
        public UnityEvent onComplete = new UnityEvent();
        public UnityEvent onStepComplete = new UnityEvent();

        public void DORewind() { GetTween().Rewind(true); }
        public void DOPlayForward() { GetTween().PlayForward(); }
        public void DOPlayBackwards() { GetTween().PlayBackwards(); }

        /// <summary>
        /// DOTweenAnimation builds its tween on its own as the component starts and, by default,
        /// plays it and kills it when done. In this stub the tween is built only by the first play
        /// or rewind call, paused, and kept after it completes.
        /// </summary>
        Tween GetTween()
        {
            var found = TweenManager.Tweens.Find(t => t.Owner == this);
            if (found != null) return found;
            var tween = Create();
            tween.Owner = this;
            tween.Playing = tween.AutoKill = false;
            tween.Delay = delay;
            tween.Ease = easeType;
            tween.Unscaled = isIndependentUpdate;
            tween.SetLoops(loops, loopType);
            tween.Completed = onComplete.Invoke;
            tween.StepCompleted = onStepComplete.Invoke;
            tween.Goto(0);
            return tween;
        }

        Tween Create()
        {
            var on = target != null ? target : this;
            switch (animationType)
            {
                case AnimationType.Fade:
                    var group = on as CanvasGroup ?? on.GetComponent<CanvasGroup>();
                    if (group != null) return group.DOFade(endValueFloat, duration);
                    var graphic = on as Graphic ?? on.GetComponent<Graphic>();
                    return graphic.DOFade(endValueFloat, duration);
                case AnimationType.Color:
                    return (on as Graphic ?? on.GetComponent<Graphic>()).DOColor(endValueColor, duration);
                default:
                    return on.transform.DOScale(endValueV3, duration);
            }
        }
    }
}
