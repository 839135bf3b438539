using System.Linq;
using UnityEngine;

namespace TelneDor.Menu
{
    /// <summary>
    /// Holds the popup windows of a canvas: every UIPopupWindow below it, shown or not.
    /// </summary>
    [AddComponentMenu("TelneDor/UI/UI Window Manager")]
    public class UIWindowManager : MonoBehaviour
    {
        public UIPopupWindow[] PopupWindows
        {
            get { return GetComponentsInChildren<UIPopupWindow>(true); }
        }

        public int ActivePopupCount
        {
            get { return PopupWindows.Count(p => p.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// The popup on the object of that name, or null.
        /// </summary>
        public UIPopupWindow GetPopup(string name)
        {
            return PopupWindows.FirstOrDefault(p => p.name == name);
        }
    }
}
