/*
 * Cycles through a set of tweened pictures, showing one at a time and advancing every _intervals
 * seconds unless Lock is set; the index wraps past the end of the array.
 */
namespace Sniper.UI.Menus
{
    using DG.Tweening;
    using TelneDor.Util;
    using UnityEngine;

    public class UICarouselPicture : MonoBehaviour
    {
        [SerializeField]
        private DOTweenAnimation[] _pictures;
        [SerializeField]
        private float _intervals;

        private DOTweenAnimation _currentAnimation;
        private int _currentIndex = -1;
        private int _pendingIndex = -1;
        private float _leftTimeCount;
        private bool _lock;

        public bool Lock
        {
            get { return _lock; }
            set { _lock = value; }
        }

        void Start()
        {
            // Start shows picture 0, then zeroes the timer, so the first unlocked Update advances
            // straight to picture 1.
            SetCurrent(_currentIndex + 1);
            _leftTimeCount = 0;
        }

        void Update()
        {
            if (!_lock)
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
        }

        private void SetCurrent(int index)
        {
            // Each change restarts the countdown. If a picture is already showing, it is hidden
            // and the new one is activated and played backwards by ChangeToNext, then rewound and
            // played forward here. The very first change only plays backwards.
            _leftTimeCount = _intervals;
            if (_currentAnimation != null)
            {
                LoggerUtil.Log("Step complelted");
                _currentAnimation.gameObject.SetActive(false);
                ChangeToNext(index);

                _currentAnimation.DORewind();
                _currentAnimation.DOPlayForward();
            }
            else
            {
                ChangeToNext(index);
            }
        }

        private void ChangeToNext(int nextIndex)
        {
            // With an empty array nothing is shown and _currentAnimation stays null.
            if (_pictures.Length <= 0)
            {
                return;
            }
            // Wraps the index, e.g. with 3 pictures, index 3 becomes 0.
            while (nextIndex >= _pictures.Length)
            {
                nextIndex -= _pictures.Length;
            }
            _currentIndex = nextIndex;

            _currentAnimation = _pictures[_currentIndex];
            _currentAnimation.gameObject.SetActive(true);
            _currentAnimation.DOPlayBackwards();
        }
    }
}
