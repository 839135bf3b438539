using Sniper.UI.Menus;
using System.Collections;
using System.Collections.Generic;
using DailyObjective;
using DailyObjective.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DailyObjective.UI
{
    /// <summary>
    /// A banner to display a obejective update message in the top of the screen.
    /// </summary>
    public class UIDailyObjectiveBannerPopUp : MonoBehaviour
    {
        /// <summary>
        /// The menu controller. 
        /// </summary>
        [SerializeField]
        private UIControl _menus;

        /// <summary>
        /// The task item tween.
        /// </summary>
        [SerializeField]
        private DOTweenAnimation _taskItem;

        /// <summary>
        /// The icon of the updated objective.
        /// </summary>
        [SerializeField]
        private Image _taskIcon;

        /// <summary>
        /// The text name of the updated objective.
        /// </summary>
        [SerializeField]
        private Text _taskDesc;

        /// <summary>
        /// The seconds each objective message stays on screen.
        /// </summary>
        [SerializeField]
        private float _delayTime = 3;

        /// <summary>
        /// The move time parameter for the animation tween.
        /// </summary>
        [SerializeField]
        private float _moveTime = 0.5f;

        /// <summary>
        /// A list to store the daily objectives which state have changed but not notified to player yet.
        /// </summary>
        private List<DailyObjectiveItem> _list = new List<DailyObjectiveItem>();


        /// <summary>
        /// Show the message banner with the given objective list.
        /// </summary>
        /// <param name="list">The list.</param>
        public void ShowDailyObjectiveBanner(List<DailyObjectiveItem> list)
        {
            // Activating first matters, because a coroutine cannot be started on an inactive
            // object.
            gameObject.SetActive(true);
            // A call while a banner is already running stops that sequence before its list is
            // refilled.
            StopAllCoroutines();
            // Copies the caller's list into the banner's own, so the caller's list is never
            // emptied and later changes to it do not reach the running banner.
            _list.Clear();
            _list.AddRange(list);
            // If a parent is inactive the banner stays enabled but nothing plays.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(ChangeBanner());
            }
        }


        /// <summary>
        /// Shows each objective in turn, then hides the banner. With a 0.5s move and a 3s hold,
        /// every item takes 0.6 + 3 seconds.
        /// </summary>
        IEnumerator ChangeBanner()
        {
            foreach (var item in _list)
            {
                // The extra 0.1s lets the previous backward tween finish before the banner is
                // rewound.
                yield return new WaitForSeconds(_moveTime+0.1f);
                _taskItem.DORewind();
                _taskItem.DOPlayForward();
                _taskDesc.text = item.ObjectiveDescription;
                _taskIcon.sprite = item.ObjectiveSprite;
                // The item is marked notified as soon as it is shown, so dismissing early still
                // counts it as announced.
                item.ClaimedNotified = true;
                yield return new WaitForSeconds(_delayTime);
                _taskItem.DOPlayBackwards();
               
            }
            // Waits for the last backward tween to finish before deactivating; on an empty list
            // the banner is simply hidden after this wait.
            yield return new WaitForSeconds(_moveTime+0.1f);
            Dismiss();
        }

        /// <summary>
        /// Open the daily objective screen when this banner is pressed.
        /// </summary>
        public void OpenScreen()
        {
            // The screen is opened before Dismiss, which deactivates this banner.
            _menus.ShowScreen(App.MenusScreen.DailyObjective);
            Dismiss();
        }

        /// <summary>
        /// Hide this banner.
        /// </summary>
        public void Dismiss()
        {
         
            // Stops the running sequence, so any objectives not yet shown keep ClaimedNotified
            // false.
            StopAllCoroutines();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Play the animation of the banner.
        /// </summary>
        /// <param name="animator">The animator that plays the move animation.</param>
        public void PlayAnimation(Animator animator)
        {
            // Expects the animator to have a trigger parameter named "Move".
            animator.SetTrigger("Move");

        }

    }
}
