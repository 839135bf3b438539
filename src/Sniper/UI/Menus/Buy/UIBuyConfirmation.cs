namespace Sniper.UI.Menus.Buy
{
    using TelneDor.Menu;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Popup asking the player to confirm a purchase; the choice reaches the Show callback exactly
    /// once, when the popup is disabled.
    /// </summary>
    public class UIBuyConfirmation : UIPopupWindow
    {
        [SerializeField]
        private Text _title;
        [SerializeField]
        private string _purchaseTitleText;
        [SerializeField]
        private string _instantDeliveryTitleText;

        [SerializeField]
        private Text _itemTitle;

        [SerializeField]
        private GameObject _softCurrencyObject;
        [SerializeField]
        private Text _softCurrencyCostLabel;

        [SerializeField]
        private GameObject _deliveryObject;
        [SerializeField]
        private Text _deliveryTimeLabel;

        [SerializeField]
        private GameObject _hardCurrencyObject;
        [SerializeField]
        private Text _hardCurrencyCostLabel;

        [SerializeField]
        private GameObject _instantobject;
        [SerializeField]
        private Text _instantCostLabel;
        [SerializeField]
        private Text _instantTimeLabel;
        [SerializeField]
        private string _instantTimeFormatText;

        [SerializeField]
        private UIDialogPopup _dialogPopup;
        [SerializeField]
        private string _dialogDeliveryTime;

        [SerializeField]
        private UIBuyPanel _buyPanel;

        private Action<bool> _result;
        private bool _confirmed;

        private Store.IBuyable _buyable;
        private UIBuyPanel.Options _options;
        private int _quantity;

        #region MonoBehaviour
        protected override void Awake()
        {
            base.Awake();
            // A panel can be wired in the inspector; otherwise the nearest parent UIBuyPanel is
            // used, so one must exist before Awake.
            if (this._buyPanel == null)
            {
                this._buyPanel = GetComponentInParent<UIBuyPanel>();
            }
            this._buyPanel.Updated += OnBuyPanelUpdated;
            App.Store.ItemBought += OnItemBought;
            App.Store.OrderUpdated += OnOrderUpdated;
        }

        public void OnDestroy()
        {
            // Store events are unsubscribed only while App is valid, since App may already be gone
            // at teardown.
            if (App.IsVaild)
            {
                App.Store.ItemBought -= OnItemBought;
                App.Store.OrderUpdated -= OnOrderUpdated;
            }
            // Unsubscribes from whichever panel is current; a panel set through SetUIBuyPanel
            // after Awake was never subscribed.
            this._buyPanel.Updated -= OnBuyPanelUpdated;
        }

        public void SetUIBuyPanel( UIBuyPanel _panel )
        {
            _buyPanel = _panel;
        }
        #endregion

        protected override void OnDisable()
        {
            base.OnDisable();
            // Reporting in OnDisable covers every way of closing, including the auto-dismiss
            // handlers; clearing the callback stops a second report.
            if (this._result != null)
            {
                this._result(this._confirmed);
                this._result = null;
            }
        }

        public void ConfirmPurchase()
        {
            this._confirmed = true;
            Dismiss();
        }

        public void CancelPurchase()
        {
            App.MenuMusic.PlayBackButtonClip();
            this._confirmed = false;
            Dismiss();
        }

        /// <summary>
        /// Closes as declined once the panel has no purchase option left.
        /// </summary>
        private void OnBuyPanelUpdated()
        {
            if (this._buyPanel.AllowedOptions == UIBuyPanel.Options.None)
            {
                this._confirmed = false;
                Dismiss();
            }
        }

        /// <summary>
        /// A delivered order or a completed purchase of the same item makes the prompt stale, so it
        /// closes as declined.
        /// </summary>
        private void OnOrderUpdated(Store.Order order, bool deliveried)
        {
            if (deliveried && order.Item == this._buyPanel.Item)
            {
                this._confirmed = false;
                Dismiss();
            }
        }

        private void OnItemBought(Store.IBuyable item, int quantity, Store.Currency currency)
        {
            if (item == this._buyPanel.Item)
            {
                this._confirmed = false;
                Dismiss();
            }
        }

        public void Show(Store.IBuyable buyable, int quantity, UIBuyPanel.Options allowedOptions, Action<bool> result)
        {
            base.Show();
               
            // Any set Instant flag picks the instant title, even when other options are set too.
            if ((allowedOptions & UIBuyPanel.Options.Instant) != UIBuyPanel.Options.None)
            {
                this._title.text = Localization.Get(this._instantDeliveryTitleText, true);
            }
            else
            {
                this._title.text = Localization.Get(this._purchaseTitleText, true);
            }

            WeaponDatas.WeaponData weaponData = buyable as WeaponDatas.WeaponData;
            // Buying a weapon for a tier the player cannot use yet is allowed but warned about;
            // the warning names the region unlocking that tier when one is found.
            if (App.BlockBuyWeaponTiers &&
                weaponData != null &&
                !weaponData.IsTierUsabe)
            {
                RegionData regionData = App.User.Regions.RegionForTier(weaponData.MinTier);
                if (regionData.IsValid)
                    _buyPanel.OverrideTitle = string.Format(Localization.Get("BuyingLockedWeaponWarning", true), weaponData.Title, regionData.Title);
                else
                    _buyPanel.OverrideTitle = string.Format(Localization.Get("BuyingLockedWeaponWarningWithoutCity", true), weaponData.Title);
            }

            // The callback is stored after base.Show, so a previous dismissal cannot fire it.
            this._result = result;

            this._buyable = buyable;
            this._options = allowedOptions;
            this._confirmed = false;
            this._quantity = quantity;

            this.UpdateUI();

            if (this._dialogPopup)
            {
                Store.Order pendingOrder = App.Store.GetPendingOrderForItem(buyable);
                // The delivery explanation appears only for an item with a delivery time, no
                // pending order, and a player who never bought an upgrade with a delivery time.
                if (buyable.DeliveryTime != TimeSpan.Zero && pendingOrder == null && !App.User.HasBoughtAnyUpgradeWithDeliveryTime)
                {
                    StartCoroutine(ShowDeliveryTimePopup());
                }
            }
        }

        private void UpdateUI()
        {
            if (this._itemTitle != null)
            {
                // The casts assume the buyable is an ITitled and a WeaponData whenever the
                // matching label is assigned.
                this._itemTitle.text = (this._buyable as Store.INamed).Title;
            }
            if (this._softCurrencyCostLabel != null)
            {
                this._softCurrencyCostLabel.text = (this._buyable as WeaponDatas.WeaponData).SoftCurrencyCost.ToString();
            }
            if (this._hardCurrencyCostLabel != null)
            {
                this._hardCurrencyCostLabel.text = (this._buyable as WeaponDatas.WeaponData).HardCurrencyCost.ToString();
            }

            // Value syncs run under the visible option's object; with a combined or empty option
            // they run under the whole popup.
            Transform t = transform;
            // Exact comparisons: a combined option such as Soft plus Hard matches none and hides
            // all three cost objects.
            if (this._options == UIBuyPanel.Options.Soft)
            {
                t = this._softCurrencyObject.transform;
            }
            else if (this._options == UIBuyPanel.Options.Hard)
            {
                t = this._hardCurrencyObject.transform;
            }
            else if (this._options == UIBuyPanel.Options.Instant)
            {
                t = this._instantobject.transform;
            }

            TelneDor.Util.Utils.SetActiveFast(_softCurrencyObject, this._options == UIBuyPanel.Options.Soft);
            TelneDor.Util.Utils.SetActiveFast(_hardCurrencyObject, this._options == UIBuyPanel.Options.Hard);
            TelneDor.Util.Utils.SetActiveFast(_instantobject, this._options == UIBuyPanel.Options.Instant);

            UISyncValue[] syncValues = t.GetComponentsInChildren<UISyncValue>(true);
            foreach (UISyncValue value in syncValues)
            {
                value.Excute();
            }
        }

        private void SwitchDisplay(UIBuyPanel.Options options)
        {
            this._softCurrencyObject.SetActive((options & UIBuyPanel.Options.Soft) != UIBuyPanel.Options.None);
            this._hardCurrencyObject.SetActive((options & UIBuyPanel.Options.Hard) != UIBuyPanel.Options.None);
            this._instantobject.SetActive((options & UIBuyPanel.Options.Instant) != UIBuyPanel.Options.None);
        }

        private IEnumerator ShowDeliveryTimePopup()
        {
            this._dialogPopup.SetInfo(this._dialogDeliveryTime, true, null);
            this._dialogPopup.Show();
            while (this._dialogPopup.gameObject.activeSelf)
                yield return null;
        }
    }
}
