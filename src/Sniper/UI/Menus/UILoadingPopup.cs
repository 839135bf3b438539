/*
 * Popup with no behaviour of its own; SetLockInput does nothing.
 */
using TelneDor.Menu;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus {
  public class UILoadingPopup : UIPopupWindow {
    internal void SetLockInput(bool v) {
    }
  }
}
