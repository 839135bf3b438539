/*
 * A full-screen Image overlay that fades in and out as a scene Transition, driven by a DOTween
 * animation. TransitionIn and TransitionOut mark the overlay as fading and start PlayMonitor.
 * PlayMonitor waits out the optional delay, plays the tween forward for a fade in or backward for
 * a fade out, then polls until OnTweenStepCompleted reports the run finished. IsTrasitioning
 * reports that fading state to callers. Every frame, Update hides the Image whenever its alpha is
 * effectively zero.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace TelneDor.Framework.SceneTransition
{
    public class UIScreenOverlay : Transition
    {
        private enum Fade
        {
            In,
            Out
        }

        public Color Color
        {
            get { return _texture.color; }
            set { _texture.color = value; }
        }

        public override bool IsTrasitioning
        {
            get { return _isFading; }
        }

        [SerializeField]
        private Image _texture;

        [SerializeField]
        private DOTweenAnimation _tween;

        private bool _isFading;
        private bool _isTweenFinished;

        public void Awake()
        {
            Color = new Color(1f, 1f, 1f, 0f);
        }

        public void Start()
        {
            Color = new Color(1f, 1f, 1f, 0f);
        }

        public void Update()
        {
            // A disabled Image is neither drawn nor hit by UI raycasts, so a fully transparent
            // overlay does not block input.
            _texture.enabled = !Mathf.Approximately(_texture.color.a, 0f);
        }

        private IEnumerator PlayMonitor(Fade fade, float delay)
        {
            // Reset before playing so the wait below waits for this run's completion rather than
            // one left over from an earlier run.
            _isTweenFinished = false;

            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }

            if (fade == Fade.In)
            {
                _tween.DOPlayForward();
            }
            if (fade == Fade.Out)
            {
                _tween.DOPlayBackwards();
            }
            // If OnTweenStepCompleted is never called, this loop never ends and IsTrasitioning
            // stays true.
            while (!_isTweenFinished)
            {
                yield return null;
            }
            _isFading = false;
        }

        public void OnTweenStepCompleted() {
            _isTweenFinished = true;
        }

        public override Coroutine TransitionIn(float delay)    {
            // Set before the coroutine starts, so IsTrasitioning is already true during the delay.
            _isFading = true;
            return StartCoroutine(PlayMonitor(Fade.In, delay));
        }

        public override Coroutine TransitionOut(float delay)    {
            _isFading = true;
            return StartCoroutine(PlayMonitor(Fade.Out, delay));
        }

        public override void AfterTransitionIn()    {
            base.AfterTransitionIn();
        }

        public override void BeforeTransitionOut()    {
            base.BeforeTransitionOut();
        }

        public override void AfterTransitionOut()
        {
            base.AfterTransitionOut();
            // Resets to transparent, so Update hides the Image and the next fade starts from alpha
            // zero.
            Color = new Color(0, 0, 0, 0);
        }
    }
}
