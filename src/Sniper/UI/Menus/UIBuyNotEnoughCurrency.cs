/*
 * Shows a popup telling the player how much soft or hard currency they still lack, and offers ways
 * to get it: shop packs, asking friends, or a rewarded video. Show records the currency, the
 * target amount and a callback, and then UpdateUI builds the title, icon, shortfall label, pack
 * list and video button from that state. While the popup is enabled it listens for balance
 * changes. Once the matching balance reaches the target, it dismisses itself and runs the callback
 * at most once. NeedMores is recomputed from the live balance each time it is read, so the label
 * and the pack filter follow the current balance.
 */
namespace Sniper.UI.Menus
{
    using Facebook.Unity;
    using TelneDor;
    using TelneDor.Menu;
    using TelneDor.Network;
    using TelneDor.Util;
    using System;
    using UnityEngine;

    public class UIBuyNotEnoughCurrency : UIPopupWindow
    {
        [SerializeField]
        private UnityEngine.UI.Text _title;
        [SerializeField]
        private string _softCurrencyTitleText;
        [SerializeField]
        private string _hardCurrencyTitleText;
        [SerializeField]
        private UnityEngine.UI.Text _needAmountLabel;
        [SerializeField]
        private GameObject _softCurrencyIcon;
        [SerializeField]
        private GameObject _hardCurrencyIcon;
        [SerializeField]
        private UIControl _control;
        [SerializeField]
        private UIPackages _packs;
        [SerializeField]
        private UIPackageItemsWindow _rmbShop;
        [SerializeField]
        private UIPackageItemsWindow _goldShop;
        [SerializeField]
        private GameObject _watchHardVideo;
        [SerializeField]
        private GameObject _watchSoftVideo;
        [SerializeField]
        private UIScreen _friendMenuScreen;
        [SerializeField]
        private UIFriendsMenu _uiFriendMenu;
        [SerializeField]
        private GameObject _coinListWindow;
        [SerializeField]
        private GameObject _diamondListWindow;
        [SerializeField]
        private UIGiftConfirmationPopup _giftPopup;
        // Fields
        private Store.Currency _currency;
        private long _amountNeeded;
        /// <summary>
        /// Callback supplied to Show; it is cleared after its one run so later currency events
        /// can't fire it again.
        /// </summary>
        private System.Action _goCurrency;

        // Methods
        public void Show(Store.Currency currency, long amountNeeded, System.Action result)
        {
            base.Show();

            this._amountNeeded = amountNeeded;
            this._currency = currency;
            this._goCurrency = result;
            // UpdateUI must run after the three fields are assigned, since every label and list it
            // builds reads them.
            this.UpdateUI();
        }

        // Properties
        public long AmountNeeded
        {
            get { return this._amountNeeded; }
        }

        /// <summary>
        /// These subscriptions are paired with the removals in OnDisable, so a hidden popup stops
        /// reacting to balance changes.
        /// </summary>
        private void OnEnable()
        {
            // Add currency changed listener
            App.User.SoftCurrencyChanged += OnSoftCurrencyChanged;
            App.User.HardCurrencyChanged += OnHardCurrencyChanged;

            App.Store.ItemBought += OnItemBought;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // When the App singleton is no longer valid the removals are skipped, since they go
            // through App.User and App.Store.
            if (!TelneDor.Core.Singleton<App>.IsVaild)
            {
                return;
            }

            // Remove currency changed listener
            App.User.SoftCurrencyChanged -= OnSoftCurrencyChanged;
            App.User.HardCurrencyChanged -= OnHardCurrencyChanged;
            App.Store.ItemBought -= OnItemBought;
        }

        private void OnItemBought(Store.IBuyable item, int quantity, Store.Currency currency)
        {
        }

        /// <summary>
        /// Acts only while the popup is shown and asking for hard currency, and only once the new
        /// balance reaches the full target. For example, with a target of 50 and a balance going
        /// from 48 to 50, it dismisses the popup and then runs the callback.
        /// </summary>
        private void OnHardCurrencyChanged(int oldValue, int newValue)
        {
            if (!this.gameObject.activeInHierarchy)
            {
                return;
            }

            bool isArrived = false;
            if (_currency == Store.Currency.Hard && newValue >= _amountNeeded)
            {
                isArrived = true;
            }

            if (isArrived)
            {
                Dismiss();
                OnGotoCurrency();
            }
        }

        private void OnGotoCurrency()
        {
            if (this._goCurrency != null)
            {
                this._goCurrency();
                this._goCurrency = null;
            }
        }

        /// <summary>
        /// Soft-currency counterpart of OnHardCurrencyChanged; here the callback runs before
        /// Dismiss.
        /// </summary>
        private void OnSoftCurrencyChanged(long oldValue, long newValue)
        {
            if (!this.gameObject.activeInHierarchy)
            {
                return;
            }

            bool isArrived = false;
            if (_currency == Store.Currency.Soft && newValue >= _amountNeeded)
            {
                isArrived = true;
            }

            if (isArrived)
            {
                OnGotoCurrency();
                Dismiss();
            }
        }


        /// <summary>
        /// Target minus the current balance of the requested currency, e.g. a target of 1000 with
        /// 300 soft currency gives 700. It goes negative once the balance exceeds the target and is
        /// 0 for any other currency value.
        /// </summary>
        public long NeedMores
        {
            get
            {
                if (_currency == Store.Currency.Hard)
                {
                    return _amountNeeded - App.User.HardCurrency;
                }
                else if (_currency == Store.Currency.Soft)
                {
                    return _amountNeeded - App.User.SoftCurrency;
                }
                return 0;
            }
        }
        /// <summary>
        /// Only the video button for the requested currency is touched. It is clickable and fully
        /// opaque when an incentivized video can be shown, and otherwise disabled and dimmed to 0.3
        /// alpha. Nothing changes unless both video objects are assigned.
        /// </summary>
        private void UpdateVideo()
        {
            if (_watchSoftVideo && _watchHardVideo)
            {
                if (_currency == Store.Currency.Hard)
                {
                    _watchHardVideo.GetComponentInChildren<UnityEngine.UI.Button>().interactable = App.Ads.CanShowIncentivizedVideo;
                    _watchHardVideo.GetComponent<CanvasGroup>().alpha = App.Ads.CanShowIncentivizedVideo ? 1f : 0.3f;
                }
                else if (_currency == Store.Currency.Soft)
                {
                    _watchSoftVideo.GetComponentInChildren<UnityEngine.UI.Button>().interactable = App.Ads.CanShowIncentivizedVideo;
                    _watchSoftVideo.GetComponent<CanvasGroup>().alpha = App.Ads.CanShowIncentivizedVideo ? 1f : 0.3f;
                }
            }
        }

        /// <summary>
        /// Shows only the pack list for the requested currency, then filters that list against the
        /// shortfall.
        /// </summary>
        private void UpdateShoppingList()
        {
            Utils.SetActiveFast(_coinListWindow, _currency == Store.Currency.Soft);
            Utils.SetActiveFast(_diamondListWindow, _currency == Store.Currency.Hard);
            CheckGoodsItemShow(_currency == Store.Currency.Soft ? _coinListWindow : _diamondListWindow);
        }
        /// <summary>
        /// Walks the list's children from index 2, leaving the first two untouched. Packs with a
        /// currency item too small for the shortfall are hidden until one covers it; that pack
        /// stays shown and every child after it is hidden. With a shortfall of 700 and packs of
        /// 500, 1200 and 3000, the 500 and 3000 packs are hidden and the 1200 pack is shown. Before
        /// a match, children without a pack component or currency item keep their visibility.
        /// </summary>
        private void CheckGoodsItemShow(GameObject listPanel)
        {
            bool isAdded = false;
            for (int i = 2; i < listPanel.transform.childCount; i++)
            {
                if (listPanel.transform.GetChild(i).GetComponent<UIStoreItemPack>() && !isAdded)
                {
                    var currencyItem = listPanel.transform.GetChild(i).GetComponent<UIStoreItemPack>().Data.GetFirstItemOfType<CurrencyItemData>();
                    if (currencyItem != null)
                    {
                        // A non-negative result means this pack alone covers the shortfall. That
                        // first match sets isAdded, which sends every later child to the hiding
                        // branch below.
                        long amoutLeftAfterBuy = currencyItem.Amount - NeedMores;
                        Utils.SetActiveFast(listPanel.transform.GetChild(i).gameObject, amoutLeftAfterBuy >= 0);
                        isAdded = amoutLeftAfterBuy >= 0;
                        continue;
                    }
                }
                if (isAdded)
                {
                    Utils.SetActiveFast(listPanel.transform.GetChild(i).gameObject, false);
                }
            }
        }


        private void UpdateUI()
        {
            // Set title
            _title.text = Localization.Get(this._currency == Store.Currency.Soft ? this._softCurrencyTitleText : this._hardCurrencyTitleText, true);

            // Set visible
            Utils.SetActiveFast(this._softCurrencyIcon, this._currency == Store.Currency.Soft);
            Utils.SetActiveFast(this._hardCurrencyIcon, this._currency == Store.Currency.Hard);

            // Set amounts
            this._needAmountLabel.text = Utils.FormattedString(NeedMores);

            UpdateShoppingList();
            UpdateVideo();
        }

        public void AskForEnergy()
        {
            _uiFriendMenu.AskForFriend(UIFriendRequestType.AskFor, _currency == Store.Currency.Soft ? UIFreiendRequestObjectType.SoftCurrency : UIFreiendRequestObjectType.HardCurrency);
            Dismiss();
            _control.ShowScreen(_friendMenuScreen);
        }

        public void OnCancel()
        {
           App.MenuMusic.PlayBackButtonClip();
            this.Dismiss();
        }

        /// <summary>
        /// Hard currency opens the gold package and any other value opens the rmb package. The
        /// matching shop gets the current shortfall before the popup closes.
        /// </summary>
        public void OnPackage()
        {
            if (_currency == Store.Currency.Hard)
            {
                _packs.OpenGoldPackage();
                _goldShop.SetPopularGoods(NeedMores);
            }
            else
            {
                _packs.OpenRmbPackage();
                _rmbShop.SetPopularGoods(NeedMores);
            }
            this.Dismiss();
        }
        /// <summary>
        /// Returns early only when neither video object is assigned. A watched video grants 1 hard
        /// or 500 soft currency, matching the popup's currency, and shows the gift popup with that
        /// amount. UpdateUI then runs whether or not the video was watched, refreshing the
        /// shortfall and the video button.
        /// </summary>
        public void OnVideoReward()
        {
            if (_watchSoftVideo == null && _watchHardVideo == null)
            {
                return;
            }
            App.Ads.ShowIncentivizedVideo(Ads.Video.VideoLocation.NotEnoughCurrency, delegate(bool watched)
            {
                if (watched)
                {
                    if (_currency == Store.Currency.Hard)
                    {
                        App.User.HardCurrency += 1;
                        _giftPopup.Show(new RewardsData.Info(0, 1,0,0), null);
                    }
                    else if (_currency == Store.Currency.Soft)
                    {
                        App.User.SoftCurrency += 500;
                        _giftPopup.Show(new RewardsData.Info(500, 0,0,0), null);
                    }
                    App.Ads.OnWatchedVideo();
                }

                UpdateUI();
            });
        }
    }
}
