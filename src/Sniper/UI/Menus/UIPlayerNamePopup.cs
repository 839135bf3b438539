/*
 * Popup window that lets other code reach its player-name input field through InputPlayerName.
 */
#region

using TelneDor.Menu;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Sniper.UI.Menus
{
    public class UIPlayerNamePopup : UIPopupWindow
    {
        [SerializeField]
        private InputField _inputPlayerNme;

        public InputField InputPlayerName { get { return _inputPlayerNme; } }

        public void SetNameChangeWarning(string text)
        {
        }
    }
}
