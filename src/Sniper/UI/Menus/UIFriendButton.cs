/*
 * Exposes a public click handler that asks the assigned menu controller to show the assigned
 * friend screen.
 */
using TelneDor.Core;
using TelneDor.Services.SocialNetworking;
using TelneDor.Menu;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus
{
    public class UIFriendButton : MonoBehaviour
    {
        [SerializeField]
        private UIScreen _friendWindow;
        [SerializeField]
        private UIControl _menu;

        public void OnFriendButtonClicked()
        {
            _menu.ShowScreen(_friendWindow);
        }
    }
}
