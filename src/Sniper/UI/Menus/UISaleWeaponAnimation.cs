/*
 * Cycles a scroller through weapon pages on a timer. Update counts _leftTimeCount down by frame
 * time; once it reaches zero, SetCurrent restarts the countdown, hands the next index to the
 * scroller and fires OnWeaponPageChanged. ChangeToNext then wraps the stored index into the range
 * 0 to _mount - 1.
 */
using TelneDor.Util;
using UnityEngine;

namespace Sniper.UI.Menus
{
    public class UISaleWeaponAnimation : MonoBehaviour
    {
        public WeaponPageChange OnWeaponPageChanged;

        [SerializeField]
        private UIScrollToMiddle _scrollCenter;
        [SerializeField]
        private float _intervals;

        private float _leftTimeCount;
        /// <summary>
        /// Starts at -1 with a zero countdown, so the first Update steps straight to index 0.
        /// </summary>
        private int _currentIndex = -1;
        private int _mount = 3;

        public int Mount
        {
            get
            {
                return _mount;
            }
            set
            {
                if (_mount == value)
                {
                    return;
                }
                _mount = value;
            }
        }

        public int CurrentIndex
        {
            get
            {
                return _currentIndex;
            }
            set
            {
                if (_currentIndex == value)
                {
                    return;
                }
                _currentIndex = value;
                // Moving to a new index restarts the full interval, so a manual change holds that
                // page for _intervals seconds before the next automatic step.
                _leftTimeCount = _intervals;
            }
        }

        private void Update()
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



        /// <summary>
        /// The scroller is given the unwrapped index: with _mount 3, the step after index 2 passes
        /// 3, and only the stored index wraps back to 0. With no scroller assigned, only the
        /// countdown restarts and the index never advances.
        /// </summary>
        private void SetCurrent(int index)
        {
            _leftTimeCount = _intervals;
            if (_scrollCenter != null)
            {
                LoggerUtil.Log("Step complelted");
                _scrollCenter.SetTargetIndex(index);
                if(OnWeaponPageChanged!=null)
                {
                    OnWeaponPageChanged();
                }                
                ChangeToNext(index);
            }           
        }

        /// <summary>
        /// Wraps an index at or past _mount and keeps it as the current one. With _mount 3, index 3
        /// becomes 0, so the next step goes to 1. When _mount is 1 or less, no wrapping happens.
        /// </summary>
        void ChangeToNext(int nextIndex)
        {
            if (_mount > 1)
            {
                while(nextIndex>=_mount)
                {
                    nextIndex -= _mount;
                }
                _currentIndex = nextIndex;
            }                       
        }

        public delegate void WeaponPageChange();
    }
}
