using System;
using System.Collections.Generic;
using TelneDor.Menu;
using UnityEngine;

namespace Sniper.UI.Menus
{
    /// <summary>
    /// Switches the menus' screens. A screen shown hides the windows of the last one, which goes on
    /// the back stack when its CanPushStack allows; back returns to the top of that stack, and at
    /// the bottom asks to quit.
    /// </summary>
    public class UIControl : MonoBehaviour
    {
        [SerializeField]
        private UIScreen _mainScreen;

        /// <summary>
        /// The screens that App.MenusScreen names, found by their object's name.
        /// </summary>
        [SerializeField]
        private List<UIScreen> _screens = new List<UIScreen>();

        [SerializeField]
        private UIWindowManager _popups;

        [SerializeField]
        private UILoadingPopup _loadingPopup;

        [SerializeField]
        private UIQuitGamePopup _quitPopup;

        [SerializeField]
        private UIDailyBonusPopup _dailyBonusPopup;

        private readonly List<UIScreen> _stack = new List<UIScreen>();
        private UIScreen _currentScreen;

        public event Action<UIScreen> ScreenChanged;

        /// <summary>
        /// Back does nothing while any handler answers false.
        /// </summary>
        public event Func<bool> CanGoBack;

        public UIScreen CurrentScreen
        {
            get { return _currentScreen; }
        }

        /// <summary>
        /// With a daily prize to take, the menus open on the daily bonus popup.
        /// </summary>
        private void Start()
        {
            if (_mainScreen && !_currentScreen)
            {
                ShowScreen(_mainScreen);
            }
            if (_dailyBonusPopup && App.DailyBonus.CanGetPrize)
            {
                _dailyBonusPopup.Show();
            }
        }

        /// <summary>
        /// The back key goes back only while no popup is open; an open popup handles it itself.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape) && (!_popups || _popups.ActivePopupCount == 0))
            {
                BackAction();
            }
        }

        public void ShowScreen(App.MenusScreen screen)
        {
            ShowScreen(_screens.Find(s => s && s.name == screen.ToString()));
        }

        /// <summary>
        /// A screen that is already on the stack is returned to, dropping what was stacked above it.
        /// </summary>
        public void ShowScreen(UIScreen screen)
        {
            if (!screen || screen == _currentScreen)
            {
                return;
            }

            int index = _stack.IndexOf(screen);
            if (index >= 0)
            {
                _stack.RemoveRange(index, _stack.Count - index);
            }
            else if (_currentScreen && _currentScreen.CanPushStack)
            {
                _stack.Add(_currentScreen);
            }
            Switch(screen);
        }

        public void BackAction()
        {
            if (CanGoBack != null)
            {
                foreach (Func<bool> canGoBack in CanGoBack.GetInvocationList())
                {
                    if (!canGoBack())
                    {
                        return;
                    }
                }
            }

            if (_stack.Count > 0)
            {
                var previous = _stack[_stack.Count - 1];
                _stack.RemoveAt(_stack.Count - 1);
                Switch(previous);
            }
            else if (_quitPopup)
            {
                _quitPopup.Show();
            }
        }

        /// <summary>
        /// The loading popup can't be closed with the back key.
        /// </summary>
        public void ShowLoading()
        {
            if (_loadingPopup)
            {
                _loadingPopup.Show();
                _loadingPopup.CanDismiss = false;
                _loadingPopup.SetLockInput(true);
            }
        }

        public void HideLoading()
        {
            if (_loadingPopup)
            {
                _loadingPopup.SetLockInput(false);
                _loadingPopup.Dismiss(true);
            }
        }

        /// <summary>
        /// Windows that both screens hold stay open.
        /// </summary>
        private void Switch(UIScreen screen)
        {
            if (_currentScreen)
            {
                foreach (var window in _currentScreen.Windows)
                {
                    if (window && !screen.Windows.Contains(window))
                    {
                        window.Dismiss(true);
                    }
                }
            }

            _currentScreen = screen;
            foreach (var window in screen.Windows)
            {
                if (window && !window.gameObject.activeSelf)
                {
                    window.Show();
                }
            }

            if (ScreenChanged != null)
            {
                ScreenChanged(screen);
            }
        }
    }
}
