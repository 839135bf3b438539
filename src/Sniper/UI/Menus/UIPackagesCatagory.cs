/*
 * Wraps one category tab: a Toggle paired with a page, a category value and a scroller index.
 * Writing Value switches the toggle and at once recolours the label and shows or hides the
 * highlight object. Test passes this tab's stored num to _middleScroll.Click.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus
{
    public class UIPackagesCatagory : MonoBehaviour
    {
        [SerializeField]
        private UIPackageItemsWindow _packageItemWindow;
        [SerializeField]
        private Catagory _category;
        [SerializeField]
        private Toggle _toggle;
        [SerializeField]
        private Text _name;
        [SerializeField]
        private GameObject _graphy;
        [SerializeField]
        private Color _inActiveColor;
        [SerializeField]
        private UIScrollToMiddle _middleScroll;
        [SerializeField]
        private int num;

        public UIPackageItemsWindow PackageItemWindow
        {
            get
            {
                return _packageItemWindow;
            }
        }

        public Toggle Toggle
        {
            get
            {
                return _toggle;
            }

            // Replacing the toggle does not refresh the label or highlight; that waits for the
            // next Value write.
            set
            {
                _toggle = value;
            }
        }
        public bool Value
        {
            get
            {
                return _toggle.isOn;
            }
            set
            {
                _toggle.isOn = value;
                UpdateUI();
            }
        }

        public Catagory Catagory
        {
            get
            {
                return _category;
            }
        }

        public void Test()
        {
            _middleScroll.Click(num);
        }

        private void UpdateUI()
        {
            // The label is white while the toggle is on and _inActiveColor while it is off, and
            // _graphy is shown only while on.
            _name.color = _toggle.isOn ? Color.white : _inActiveColor;
            _graphy.SetActive(_toggle.isOn);
        }
    }
}
