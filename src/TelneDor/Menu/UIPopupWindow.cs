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
