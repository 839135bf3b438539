using System;
using UnityEngine;

namespace TelneDor.Menu
{
    [AddComponentMenu("TelneDor/UI/UI Popup Window")]
    public class UIPopupWindow : UIWindow
    {
        private bool _canDismiss = true;

        public bool CanDismiss
        {
            get { return _canDismiss; }
            set { _canDismiss = value; }
        }

        /// <summary>
        /// Each showing starts dismissable; a popup that must stay for a while locks it again as it
        /// enables.
        /// </summary>
        public override void Show(Action<UIWindow> dismissed)
        {
            _canDismiss = true;
            base.Show(dismissed);
        }

        /// <summary>
        /// The back key closes the popup unless CanDismiss has been turned off, e.g. for popups
        /// that require a choice.
        /// </summary>
        protected virtual void Update()
        {
            if (_canDismiss && Input.GetKeyUp(KeyCode.Escape))
            {
                Dismiss();
            }
        }
    }
}
