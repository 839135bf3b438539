/*
 * Runs the tabbed package screen: a list of UIPackagesCatagory tabs, each owning a
 * UIPackageItemsWindow page, where every tab whose category matches _currentType is switched on
 * and its page shown. UpdateUI is the shared refresh path; it also fills three power-up counters
 * and swaps the bottom panel between power-ups and the ad wall. OnEnable subscribes to the
 * scroller and to the three power-ups' amount changes, and OnDisable removes the same handlers, so
 * a counter change while open redraws the screen. WatchVideo grants coins or diamonds, depending
 * on the current tab, once a rewarded video succeeds.
 */
using TelneDor.Menu;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Player.Powerup;
using TelneDor.Util;

namespace Sniper.UI.Menus
{
    public class UIPackages : UIWindow
    {
        [SerializeField]
        private UIControl _menus;
        [SerializeField]
        private UIScreen _packageScreen;

        [SerializeField]
        private List<UIPackagesCatagory> catagoryList;
        //rewarded video and free coin/diamond
        [SerializeField]
        private GameObject _WatchVideoButton;
        [SerializeField]
        private string _videoKey;
        [SerializeField]
        private Text _videoText;
        [SerializeField]
        private string _freeKey;
        [SerializeField]
        private Text _freeText;
        [SerializeField]
        private UIGiftConfirmationPopup _giftPopup;
        [SerializeField]
        private UIScrollToMiddle _scroller;

        [SerializeField]
        private UIPackageItemsWindow _rmbPage;
        [SerializeField]
        private UIPackageItemsWindow _goldPage;
        [SerializeField]
        private UIPackageItemsWindow _SpecialOfferPage;
        [SerializeField]
        private UIPackageItemsWindow _PropPage;

        [SerializeField]
        private Material _grayMaterial;
        [SerializeField]
        private Image _buttonLine;
        [SerializeField]
        private Text _packageNum1;
        [SerializeField]
        private Text _packageNum2;
        [SerializeField]
        private Text _packageNum3;
        [SerializeField]
        private PowerupData _powerUpDoubleHurt;
        [SerializeField]
        private PowerupData _powerUpAimAssit;
        [SerializeField]
        private PowerupData _powerUpSlowerTime;
        [SerializeField]
        private GameObject _powerUpPanel;
        [SerializeField]
        private GameObject _adWallPanel;
        [SerializeField]
        private int _freeDiamondNum = 1;
        [SerializeField]
        private int _freeCoinNum = 500;

        /// <summary>
        /// Starts on HardCurrency. OpenRmbPackage and OpenGoldPackage write this field directly and
        /// skip the CurrentType setter, so the tabs only follow it on the next UpdateUI, such as
        /// the one OnEnable runs.
        /// </summary>
        private Catagory _currentType = Catagory.HardCurrency;
        //因为无操作开启界面时播放音乐
        private bool _isfirstSound = false;

        public void OpenRmbPackage()
        {
            _currentType = Catagory.SoftCurrency;
            _menus.ShowScreen(_packageScreen);
        }

        public void OpenGoldPackage()
        {
            _currentType = Catagory.HardCurrency;
            _menus.ShowScreen(_packageScreen);
        }

        /// <summary>
        /// Write-only. Assigning the current value again does nothing, which stops UpdateUI and
        /// OnToggleChanged from calling each other without end. A real change clears _isfirstSound,
        /// so the OnToggleChanged call made during the rebuild sets it silently instead of playing
        /// a second click.
        /// </summary>
        Catagory CurrentType
        {
            set
            {
                if (_currentType == value)
                {
                    return;
                }
                _currentType = value;
                _isfirstSound = false;
                UpdateUI();
            }
        }

        protected virtual void OnEnable()
        {
            UpdateUI();
            UpdateVideoBtn();
            if(_scroller)
                _scroller.PackagesChoiceMove += OnTogglePackageOn;
            _powerUpDoubleHurt.AmountChanged += HandleAmountChanged;
            _powerUpAimAssit.AmountChanged += HandleAmountChanged;
            _powerUpSlowerTime.AmountChanged += HandleAmountChanged;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Clearing this keeps the first OnToggleChanged after the next OnEnable silent again.
            _isfirstSound = false;
            if (_scroller)
                _scroller.PackagesChoiceMove -= OnTogglePackageOn;
            _powerUpDoubleHurt.AmountChanged -= HandleAmountChanged;
            _powerUpAimAssit.AmountChanged -= HandleAmountChanged;
            _powerUpSlowerTime.AmountChanged -= HandleAmountChanged;
        }

        public virtual void WatchVideo()
        {
            // The reward is granted only when the callback reports success; a failed or skipped
            // video changes nothing.
            App.Ads.ShowIncentivizedVideo(Ads.Video.VideoLocation.Shop, result =>
            {
                if (result)
                {
                    if (_buttonLine)
                        _buttonLine.material = App.Ads.CanShowIncentivizedVideo ? null : _grayMaterial;
                    // Any tab other than SoftCurrency, Prop included, pays _freeDiamondNum into
                    // HardCurrency, while the SoftCurrency tab pays _freeCoinNum into
                    // SoftCurrency. The coin amount goes in the first Info slot and the diamond
                    // amount in the second.
                    if (_currentType != Catagory.SoftCurrency)
                    {
                        // The button is disabled while the grant is made, then re-enabled only if
                        // another video can be shown.
                        _WatchVideoButton.GetComponentInChildren<Button>().interactable = false;
                        App.User.HardCurrency += _freeDiamondNum;
                        _giftPopup.Show(new RewardsData.Info(0, _freeDiamondNum, 0, 0));
                        _WatchVideoButton.GetComponentInChildren<Button>().interactable = App.Ads.CanShowIncentivizedVideo;
                    }
                    else
                    {
                        _WatchVideoButton.GetComponentInChildren<Button>().interactable = false;
                        App.User.SoftCurrency += _freeCoinNum;
                        _giftPopup.Show(new RewardsData.Info(_freeCoinNum, 0, 0, 0));
                        _WatchVideoButton.GetComponentInChildren<Button>().interactable = App.Ads.CanShowIncentivizedVideo;
                    }     
                    App.Ads.OnWatchedVideo();
                }
            });
        }

        /// <summary>
        /// Reacts only to a tab turning on. The first call after enabling, or after a tab change,
        /// is silent and just arms _isfirstSound; later calls play the button click. Test is called
        /// on the tab before CurrentType possibly rebuilds the UI.
        /// </summary>
        public void OnToggleChanged(UIPackagesCatagory packageItem)
        {
            if (packageItem.Value)
            {
                if (_isfirstSound)
                {
                    App.MenuMusic.PlayButtonClick();
                }
                else
                {
                    _isfirstSound = true;
                }
                packageItem.Test();
                CurrentType = packageItem.Catagory;
            }
        }

        /// <summary>
        /// Greys the button line and disables the button when no rewarded video is available; the
        /// two texts are filled from localization keys set in the inspector.
        /// </summary>
        protected virtual void UpdateVideoBtn()
        {
            if (_buttonLine)
                _buttonLine.material = App.Ads.CanShowIncentivizedVideo ? null : _grayMaterial;
            if (_WatchVideoButton)
                _WatchVideoButton.GetComponentInChildren<Button>().interactable = App.Ads.CanShowIncentivizedVideo;
            if (_videoText)
                _videoText.text = Localization.Get(_videoKey);
            if (_freeText)
                _freeText.text = Localization.Get(_freeKey);
        }

        void UpdatePackageGoods()
        {
            _packageNum1.text = _powerUpDoubleHurt.Amount.ToString();
            _packageNum2.text = _powerUpAimAssit.Amount.ToString();
            _packageNum3.text = _powerUpSlowerTime.Amount.ToString();
        }

        void SwitchBottomPanel()
        {
            // Exactly one of the two panels is active: the power-up panel on the Prop tab, and the
            // ad wall on every other tab.
            Utils.SetActiveFast(_powerUpPanel,_currentType == Catagory.Prop);
            Utils.SetActiveFast(_adWallPanel, _currentType != Catagory.Prop);
        }

        void OnTogglePackageOn(int index)
        {
            // Called through the scroller's PackagesChoiceMove event. Indexes at or past
            // catagoryList.Count are ignored, and setting Value turns that tab on and recolours
            // it.
            if (catagoryList.Count > index)
                catagoryList[index].Value = true;
        }

        void UpdateUI()
        {
            UpdatePackageGoods();
            SwitchBottomPanel();
            // Non-matching tabs are switched off and their pages hidden. A matching tab is
            // switched on, passed through OnToggleChanged (silent on the first call, see
            // _isfirstSound) and its page shown.
            for (int i = 0; i < catagoryList.Count; i++)
            {
                if (catagoryList[i].Catagory == _currentType)
                {
                    catagoryList[i].Value = true;
                    OnToggleChanged(catagoryList[i]);
                    catagoryList[i].PackageItemWindow.Show(true);
                }
                else
                {
                    catagoryList[i].Value = false;
                    catagoryList[i].PackageItemWindow.Show(false);
                }
            }
        }

        void HandleAmountChanged(int oldAmount,int newAmount)
        {
            // Skips events where the amount did not actually change, so only real changes trigger
            // the full refresh.
            if(newAmount!=oldAmount)
            {
                UpdateUI();
            }
        }
    }
}
