/*
 * Uses the same cycling as the picture carousel, but with UITweener components and no lock. Every
 * _intervals seconds the current object is hidden, and the next one, wrapping at the array end, is
 * shown and its tween replayed.
 */
namespace Sniper.UI.Menus
{
    using DG.Tweening;
    using TelneDor;
    using TelneDor.Util;
    using UnityEngine;

    public class UICarouselTween : MonoBehaviour
    {
        [SerializeField]
        private UITweener[] _pictures;
        [SerializeField]
        private float _intervals;

        private UITweener _currentAnimation;
        private int _currentIndex = -1;
        private int _pendingIndex = -1;
        private float _leftTimeCount;

        void Start()
        {
            // Zeroing the timer after SetCurrent makes the first Update move from index 0 to 1 at
            // once.
            SetCurrent(_currentIndex + 1);
            _leftTimeCount = 0;
        }

        void Update()
        {
            if (_leftTimeCount > 0)
            {
                _leftTimeCount -= Time.deltaTime;
            }
            else
            {
                SetCurrent(_currentIndex + 1);
            }
        }

        private void SetCurrent(int index)
        {
            _leftTimeCount = _intervals;
            if (_currentAnimation != null)
            {
                LoggerUtil.Log("Step complelted");
                _currentAnimation.gameObject.SetActive(false);
                // ChangeToNext has already swapped _currentAnimation, so the forward play and
                // reset below act on the newly shown tween, not the hidden one.
                ChangeToNext(index);
                _currentAnimation.PlayForward();
                _currentAnimation.ResetToBeginning();
            }
            else
            {
                ChangeToNext(index);
            }
        }

        private void ChangeToNext(int nextIndex)
        {
            // With an empty array nothing is shown, though SetCurrent still resets the timer every
            // interval.
            if (_pictures.Length <= 0)
            {
                return;
            }
            while (nextIndex >= _pictures.Length)
            {
                nextIndex -= _pictures.Length;
            }
            _currentIndex = nextIndex;

            _currentAnimation = _pictures[_currentIndex];
            _currentAnimation.gameObject.SetActive(true);
            _currentAnimation.PlayReverse();
            _currentAnimation.ResetToBeginning();
        }
    }
}
