/*
 * Renders one bullet skin entry in a selectable list, showing its name, an owned marker, an
 * equipped icon and an optional discount badge with a countdown. Assigning Data or Value refreshes
 * the display through UpdateUI. UpdateUI does nothing until data has been assigned. The discount
 * section is hidden for owned skins, and it is skipped entirely when its widgets are not assigned.
 */
namespace Sniper.UI.Menus.BulletSkin
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class UIBulletSkinToggle : MonoBehaviour
    {
        [SerializeField]
        private Toggle _toggle;
        [SerializeField]
        private Text _bulletSkinName;
        [SerializeField]
        private GameObject _equipIcon;
        [SerializeField]
        private GameObject _ownObject;

        [Header("Discount")]
        [SerializeField]
        private GameObject _discountObject;
        [SerializeField]
        private Text _discountLabel;
        [SerializeField]
        private string _discountText;
        [SerializeField]
        private Text _discountTime;

        /// <summary>
        /// Stays null until Data is first set, and every refresh returns early while it is null.
        /// </summary>
        private WeaponDatas.BulletSkinData _data;

        public WeaponDatas.BulletSkinData Data
        {
            get
            {
                return this._data;
            }
            set
            {
                // Each assignment re-renders at once, so the serialized references must already be
                // wired when Data is set.
                this._data = value;
                this.UpdateUI();
            }
        }

        public Toggle Toggle
        {
            get
            {
                return this._toggle;
            }
        }

        public bool Value
        {
            get
            {
                return this._toggle.isOn;
            }
            set
            {
                // Setting isOn may raise the toggle's onValueChanged listeners before the refresh
                // below runs.
                this._toggle.isOn = value;
                this.UpdateUI();
            }
        }

        private void UpdateUI()
        {
            if (this._data == null)
            {
                return;
            }
            this.UpdateDiscountUI();
            this._bulletSkinName.text = this._data.Title;
            TelneDor.Util.Utils.SetActiveFast(this._ownObject, this._data.Owend);
            if (App.IsVaild)
            {
                // The equipped icon uses reference equality against the user's selected skin. When
                // App is not valid, the icon keeps whatever state it had.
                TelneDor.Util.Utils.SetActiveFast(this._equipIcon, this._data == App.User.SelectedBulletSkin);
            }
        }

        private void UpdateDiscountUI()
        {
            // Prefabs without a discount object or label skip the whole section, including the
            // countdown text.
            if (this._discountObject == null || this._discountLabel == null)
            {
                return;
            }
            Store.IDiscountableBuyable discountableBuyable = this.Data;
            // Owned skins hide the badge because a discount no longer applies to them.
            if (discountableBuyable == null || this._data.Owend)
            {
                this._discountObject.SetActive(false);
                return;
            }
            // A positive override wins for display only. For example, with override 50 and
            // Discount 30 the label shows 50, and the badge is visible because 30 > 0. With
            // Discount 0 the label is still written but the badge stays hidden.
            this._discountLabel.text = string.Format(Localization.Get(this._discountText, true), (discountableBuyable.OverrideShownDiscount > 0f) ? discountableBuyable.OverrideShownDiscount : discountableBuyable.Discount);
            this._discountObject.SetActive(discountableBuyable.Discount > 0f);
            if (this._discountTime.GetComponentInParent<UICarouselPicture>())
            {
                // MinValue and MaxValue both mean the discount has no finite expiry. In that case
                // the carousel is switched off, the time label is hidden and the discount label is
                // forced visible.
                bool hasTime = (this._data.DiscountExpireDate != DateTime.MinValue) && (this._data.DiscountExpireDate != DateTime.MaxValue);
                this._discountTime.GetComponentInParent<UICarouselPicture>().enabled = hasTime;
                if (!hasTime)
                {
                    TelneDor.Util.Utils.SetActiveFast(this._discountTime.gameObject, false);
                    TelneDor.Util.Utils.SetActiveFast(this._discountLabel.gameObject, true);
                }
            }
            // Remaining time is expiry minus the current app time, both in UTC.
            this._discountTime.text = TimeUtils.FormatTimeSpanShorter(this._data.DiscountExpireDate - TelneDor.Core.AppDateTime.UtcNow);
        }
    }
}
