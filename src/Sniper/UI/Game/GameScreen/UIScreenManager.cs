/*
 * Switches between child screens and shows popups one at a time, queuing the rest in arrival
 * order. Awake collects the UIScreen children of this object and every child of the popup window
 * manager's transform. Those lists are never refreshed, so objects added later are ignored.
 * ShowScreen activates the matching screen and deactivates all others. ShowPopup activates a popup
 * when none is showing and otherwise queues it. OnClosePopup must be called when a popup closes so
 * the next queued one appears.
 */
using TelneDor.Menu;
using System.Collections.Generic;
using UnityEngine;

namespace Sniper.UI.Game.GameScreen
{
    public class UIScreenManager : MonoBehaviour
    {
        [SerializeField] private UIWindowManager _popupsWindowManager = null;

        private UIScreen _currentScreen = null;
        private Transform _showingPopup = null;

        private List<UIScreen> _screenList = new List<UIScreen>();
        private List<Transform> _popupList = new List<Transform>();
        private List<Transform> _popupToShow = new List<Transform>();

        private void Awake()
        {
            foreach (Transform child in transform)
            {
                if (child.GetComponent<UIScreen>() != null)
                {
                    _screenList.Add(child.GetComponent<UIScreen>());
                }
            }

            // Without a popup window manager the popup list stays empty, so ShowPopup does nothing
            // and GetPopup returns null.
            if (_popupsWindowManager)
            {
                foreach (Transform child in _popupsWindowManager.transform)
                {
                    _popupList.Add(child);
                }
            }
        }

        public void ShowScreen<T>() where T : MonoBehaviour
        {
            foreach (UIScreen screen in _screenList)
            {
                bool isScreen = false;

                // Requires an exact type match, so a screen whose component only derives from T is
                // still deactivated.
                if (screen.GetComponent<T>() != null)
                    isScreen = screen.GetComponent<T>().GetType() == typeof(T);

                screen.gameObject.SetActive(isScreen);

                if (isScreen)
                {
                    _currentScreen = screen;
                }
            }
        }

        public T GetPopup<T>() where T : MonoBehaviour
        {

            foreach (Transform popup in _popupList)
            {
                T popupScript = popup.GetComponent<T>();

                if (popupScript != null)
                {
                    return popupScript;
                }
            }

            return default(T);
        }

        public T GetScreen<T>() where T : MonoBehaviour
        {
            foreach (UIScreen screen in _screenList)
            {
                T script = screen.GetComponent<T>();

                if (script)
                    return script;
            }

            return default(T);
        }

        public void ShowPopup<T>()
        {
            Transform popupFound = null;

            // There is no break, so when several popups carry T the last one in the list is used;
            // GetPopup returns the first instead.
            foreach (Transform popup in _popupList)
            {
                if (popup.GetComponent<T>() != null)
                {
                    popupFound = popup;
                }
            }

            if (popupFound == null)
                return;

            if (_showingPopup == null)
            {
                _showingPopup = popupFound;
                popupFound.gameObject.SetActive(true);
            }
            else
            {
                // Queued in call order, and the same popup is not filtered out if requested twice.
                _popupToShow.Add(popupFound);
            }
        }

        public void OnClosePopup()
        {
            // Cleared first so that, with an empty queue, the next ShowPopup call displays its
            // popup immediately.
            _showingPopup = null;

            if (_popupToShow.Count > 0)
            {
                _popupToShow[0].gameObject.SetActive(true);
                _showingPopup = _popupToShow[0];
                _popupToShow.RemoveAt(0);
            }
        }
    }
}
