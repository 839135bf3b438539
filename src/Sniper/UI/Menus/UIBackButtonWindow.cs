/*
 * Hides the user container while this back-button window is active in the hierarchy, and shows it
 * again once the window is disabled. Back plays the menu's back clip and then asks the menu
 * control to go back.
 */
using TelneDor.Menu;
using UnityEngine;

namespace Sniper.UI.Menus
{
    public class UIBackButtonWindow : UIWindow
    {
        [SerializeField]
        private UIControl _menu;

        [SerializeField]
        private GameObject _userContainer;

        public void Back()
        {
            App.MenuMusic.PlayBackButtonClip();
            _menu.BackAction();
        }

        private void OnEnable()
        {
            if (_menu)
            {
                // This subscription is paired with the unsubscribe in OnDisable, so a disabled
                // window stops reacting to screen changes.
                _menu.ScreenChanged += OnBackScreenChanged;
            }
            UpdateUI();
        }

        protected override void OnDisable()
        {
            if (_menu)
            {
                _menu.ScreenChanged -= OnBackScreenChanged;
            }
            // The container is shown again only when the window has really left the hierarchy.
            if (_userContainer && !gameObject.activeInHierarchy)
            {
                _userContainer.SetActive(true);
            }
        }

        private void OnBackScreenChanged(UIScreen screen)
        {
            UpdateUI();
        }

        private void UpdateUI()
        {
            // This also runs on each screen change, which keeps the container hidden while screens
            // switch.
            if (_menu && _userContainer && gameObject.activeInHierarchy)
            {
                _userContainer.SetActive(false);
            }
        }
    }
}
