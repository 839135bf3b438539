/*
 * Login popup window that adds nothing to the UIPopupWindow base.
 */
using TelneDor.Menu;
using UnityEngine.UI;

namespace Sniper.UI.Menus
{
    public class UIFacebookLoginPopup : UIPopupWindow
    {
    }
}
