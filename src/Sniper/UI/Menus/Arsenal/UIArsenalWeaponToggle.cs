/*
 * Shows one weapon as a toggle in a list, with its title, owned state, upgrade progress, tier
 * label, equip marker, discount badge and a marker for ready store orders of its parts. Setting
 * Data or Value redraws everything through UpdateUI, which calls the discount and ready-order
 * helpers. Awake subscribes to the store's order event, so the ready-order marker also updates
 * when orders change. OnDestroy unsubscribes only while the App singleton is still valid.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Sniper.UI.Menus.Arsenal
{
    using TelneDor.Core;
    using TelneDor.Util;
    using Store;
    using System;
    using System.Linq;
    using WeaponDatas;

    [RequireComponent(typeof(Toggle))]
    public class UIArsenalWeaponToggle : UIToggleMove
    {
        [SerializeField]
        private Text _titleLabel;
        [SerializeField]
        private GameObject _ownedObject;
        [SerializeField]
        private GameObject _upgradesArrived;
        [SerializeField]
        private GameObject _equipIcon;
        [SerializeField]
        private GameObject _regionCanPlayObject;
        [SerializeField]
        private Text _regionText;
        [SerializeField]
        private Slider _upgradesNum;
        [SerializeField]
        private Color _regionColor;
        [SerializeField]
        private Color _regionOffColor;
        [SerializeField]
        private Color _toggleOffColor;

        [Header("Discount")]
        [SerializeField]
        private GameObject _discountObject;
        [SerializeField]
        private Text _discountLabel;
        [SerializeField]
        private string _discountText;
        [SerializeField]
        private Text _discountTime;


        private Color _ownedObjectColor;

        private WeaponData _data;


        protected void Awake()
        {
            m_ThisRt = GetComponent<RectTransform>();
            App.Store.OrderUpdated += StoreOnOrderUpdated;
        }

        protected void OnDestroy()
        {
            if (Singleton<App>.IsVaild)
            {
                App.Store.OrderUpdated -= StoreOnOrderUpdated;
            }
        }

        public WeaponData Data
        {
            get { return _data; }

            set
            {
                // Assigning the same weapon again skips the redraw, so call UpdateUI directly to
                // redraw changed data on the same object.
                if (_data == value)
                {
                    return;
                }

                _data = value;
                UpdateUI();
            }
        }

        public bool Value
        {
            get { return _toggle.isOn; }
            set
            {
                // Unlike Data, this always redraws, even when the state is unchanged, because the
                // title colour follows isOn.
                _toggle.isOn = value;
                UpdateUI();
            }
        }

        public Toggle Toggle { get { return this._toggle; } }

        private void StoreOnOrderUpdated(Order order, bool delivered)
        {
            UpdateUpgradesArrived();
        }

        private void UpdateUpgradesArrived()
        {
            // If the marker is unassigned or the App singleton is gone, the marker keeps its last
            // state.
            if (!_upgradesArrived || !Singleton<App>.IsVaild)
            {
                return;
            }

            // Ignores orders for other item types or other weapons. An order that is pending but
            // not ready does not light the marker.
            _upgradesArrived.SetActive(App.Store.PendingOrders.Any(o =>
            {
                var part = o.Item as UpgradablePart;
                return part != null && part.WeaponData == _data && o.IsReady;
            }));
        }

        public void UpdateUI()
        {
            // With no data nothing is written, so the toggle keeps whatever it showed before.
            if (_data == null)
            {
                return;
            }

            UpdateDiscountUI();

            _titleLabel.color = _toggle.isOn ? Color.white : _toggleOffColor;
            _titleLabel.text = _data.Title;

            _ownedObject.SetActiveFast(_data.Owend);
            _upgradesNum.gameObject.SetActiveFast(_data.Owend);

            // Without the App singleton, the equip icon and slider value keep their previous
            // state.
            if (Singleton<App>.IsVaild)
            {
                _equipIcon.SetActiveFast(App.User.SelectedWeapon == _data);
                // A nearly complete weapon reads as empty while the first region's top normal
                // level is low. With level 3 and 96% upgraded, the slider shows 0. With level 4,
                // it shows 0.96.
                _upgradesNum.value = App.User.Regions[0].NormalLevels.Top.Number <= 3 && _data.UpdateToAllPercent >= 0.95f ? 0 : _data.UpdateToAllPercent;
            }

            // Tier 2 reads "R2". It uses the off colour when the tier is not usable.
            _regionText.text = "R" + _data.Tier;
            _regionCanPlayObject.SetActiveFast(_data.IsTierUsabe);
            _regionText.color = !_data.IsTierUsabe ? _regionOffColor : _regionColor;

            UpdateUpgradesArrived();
        }

        private void UpdateDiscountUI()
        {
            if (_discountObject == null || _discountLabel == null)
            {
                return;
            }

            IDiscountableBuyable discountableBuyable = Data as IDiscountableBuyable;

            // Weapons that are not discountable, or are already owned, hide the badge.
            if (discountableBuyable == null || _data.Owend)
            {
                _discountObject.SetActive(false);
                return;
            }

            // A positive OverrideShownDiscount replaces the real figure in the text only. With
            // Discount 20 and override 30 the label says 30, but visibility still depends on
            // Discount alone.
            _discountLabel.text = string.Format(Localization.Get(_discountText), discountableBuyable.OverrideShownDiscount <= 0 ? discountableBuyable.Discount : discountableBuyable.OverrideShownDiscount);
            _discountObject.SetActive(discountableBuyable.Discount > 0);

            if (_discountTime.GetComponentInParent<UICarouselPicture>())
            {
                // MinValue and MaxValue both mean no expiry. The parent carousel is enabled only
                // for a real date. Otherwise the countdown is hidden and the discount label is
                // forced on.
                bool hasTime = _data.DiscountExpireDate != DateTime.MinValue && _data.DiscountExpireDate != DateTime.MaxValue;
                _discountTime.GetComponentInParent<UICarouselPicture>().enabled = hasTime;

                if (!hasTime)
                {
                    _discountTime.gameObject.SetActiveFast(false);
                    _discountLabel.gameObject.SetActiveFast(true);
                }
            }

            // This runs even without an expiry, so the countdown text is still written while
            // hidden. The expiry date is in UTC, as the discount's own check reads it.
            _discountTime.text = TimeUtils.FormatTimeSpanShorter(_data.DiscountExpireDate - AppDateTime.UtcNow);
        }
    }
}
