/*
 * Thank-you popup shown after a purchase. Show stores an optional callback, sets the title and
 * optional note, and replays the title animation with a reward sound. The callback runs once from
 * OnDisable, whenever the window is deactivated, and is then cleared. Dismiss adds a back-button
 * sound and hides the title decorations, but only when CanDismiss allows it.
 */
namespace Sniper.UI.Menus
{
    using Facebook.Unity;
    using TelneDor;
    using TelneDor.Menu;
    using TelneDor.Util;
    using System;
    using UnityEngine;

    public class UIBuyThanks : UIPopupWindow
    {
        private System.Action _dismissed;
        [SerializeField]
        protected GameObject _titleBg;
        [SerializeField]
        protected GameObject _titleEffect;
        [SerializeField]
        protected DG.Tweening.DOTweenAnimation _titleAim;
        [SerializeField]
        private UnityEngine.UI.Text _itemTitleLabel;
        [SerializeField]
        private UnityEngine.UI.Text _itemNoteLabel;

        public void Show(string title, string note = null, System.Action dissmissed = null)
        {
            base.Show();
            _dismissed = dissmissed;
            _itemTitleLabel.text = title;
            if (_itemNoteLabel)
            {
                _itemNoteLabel.text = note;
                // The note label is hidden when note is null or empty, so title-only calls show no
                // note.
                Utils.SetActiveSafe(_itemNoteLabel, !String.IsNullOrEmpty(note));
            }
            DotitleAnimation();
        }

        private void DotitleAnimation()
        {
            // Rewinding before playing forward restarts the title tween from its start on every
            // Show.
            _titleAim.DORewind();
            _titleAim.DOPlayForward();
            App.MenuMusic.PlayGetRewardSound();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (this._dismissed != null)
            {
                this._dismissed();
                this._dismissed = null;
            }
        }

        public override void Dismiss(bool instant = false)
        {
            if (CanDismiss)
            {
                App.MenuMusic.PlayBackButtonClip();
                Utils.SetActiveFast(_titleBg, false);
                Utils.SetActiveFast(_titleEffect, false);
                base.Dismiss(instant);
            }
        }
    }
}
