/*
 * Drives the weapon-upgrade menu from two pieces of state: the selected weapon and the selected
 * part name. UpdateUI rebuilds the part toggles, the weapon info panel, the rifle preview and the
 * buy panel from them. On enable, UpdateBestPart works out the recommended part and selects it,
 * and toggles for parts the weapon lacks are hidden. An upgrade of the selected weapon recomputes
 * the best part, delays the buy panel by _buyPanelDelay, refreshes the preview and plays a sound.
 * Toggles, the scroll helper and the upgrade handler all change the part through the
 * SelectedPartName setter.
 */
namespace Sniper.UI.Menus
{

    using System;
    using System.Collections;
    using System.Collections.Generic;

    using UnityEngine;

	using DG.Tweening;


	using Store;
	using TelneDor.Util;
	using TelneDor.Core;
	using Framework;
	using System.Linq;
    using UnityEngine.UI;
    using Sniper.UI.Menus.Weapon;
    using Sniper.UI.Menus.Buy;
	using TelneDor.Menu;
	using WeaponDatas;

    public class UIUpgrades : UIWindow 
	{
		
		/// <summary>
		/// Switched on in OnEnable and off in OnDisable, so it is visible exactly while the window
		/// is enabled.
		/// </summary>
		[SerializeField]  GameObject				_mask;

		[SerializeField]  UIRifleView				_rifleView;
		[SerializeField]  UIWeaponInfo 				_weaponInfo;
        [SerializeField]  GameObject                _buyAreasParent;		        
        [SerializeField]  string                    _buyAreaTitleText;		
        [SerializeField]  Text						_buyAreaTitleLabel;
        [SerializeField]  UIBuyPanel                _buyPanel;
		/// <summary>
		/// Seconds the buy area stays hidden after an upgrade; only OnInventoryUpgradeChanged
		/// copies it into _currentBuyPanelDelay.
		/// </summary>
		[SerializeField]  float 					_buyPanelDelay = 0.0f;
        /// <summary>
        /// One entry per part button; UpdateUI's fallback treats index 0 as the default toggle, and
        /// OnToggleUpgradeOn indexes into this list.
        /// </summary>
        [SerializeField]  List<UIUpgradePartName>	_upgradePartName;
        [SerializeField]  GameObject                _dliveryGroupObject;		
        [SerializeField]  GameObject                _deliveryTimeObject;
        [SerializeField] GameObject _orderDeliveryedObject;
		[SerializeField]  AudioClipInfo 			_upgradeSound;
        [SerializeField] ScrollRect           _weaponsScroll;
        [SerializeField]  GameObject                _isMaxObject;


		/// <summary>
		/// Fetched from _weaponsScroll on each enable; its UpgradeChoiceMove event turns part
		/// toggles on by index.
		/// </summary>
		UIScrollToMiddle 			_rectScrollCenter;
		
        private bool        _showMissionRecommended = true;
        private string      _selectedPartName;
        /// <summary>
        /// Null when no part is recommended; only UpdateBestPart assigns it.
        /// </summary>
        private string      _bestPartName;
        /// <summary>
        /// One-shot delay: ShowBuyPanel consumes it and zeroes it, so only the first show after an
        /// upgrade waits.
        /// </summary>
        private float       _currentBuyPanelDelay;
        /// <summary>
        /// True while a delayed show is pending, so repeated refreshes don't start a second
        /// coroutine; OnEnable resets it after StopAllCoroutines may have cancelled that coroutine.
        /// </summary>
        private bool        _showingBuyPanel;
		private WeaponData	_selectWeapon;
		
		/// <summary>
		/// The first toggle turned on after enabling plays no click; every later one does.
		/// OnDisable clears this.
		/// </summary>
		private bool _isfirstSound;


        public WeaponData SelectWeapon
		{
			get { return _selectWeapon; }
			// Assigning a weapon refreshes nothing; it takes effect on the next OnEnable or
			// UpdateUI.
			set { _selectWeapon = value; }
		}

        public bool ShowMissionRecommended
        {
            get { return _showMissionRecommended; }
            set
            {
                if (_showMissionRecommended == value)
                {
                    return;
                }

                _showMissionRecommended = value;
                UpdateUI();
            }
        }

        public string SelectedPartName
        {
            get { return _selectedPartName; }
            set
            {
                // Reassigning the current part returns early, so the preview and buy area are not
                // reset.
                if (_selectedPartName == value)
                {
                    return;
                }

                _selectedPartName = value;
                // Without a weapon only the name is stored; the preview and panels catch up on the
                // next refresh.
                if (_selectWeapon != null)
                {
                    _rifleView.SetPartPreview(_selectedPartName);
                    // Hiding the buy area first lets ShowBuyPanel replay its entrance animation
                    // for the new part.
                    _buyAreasParent.gameObject.SetActive(false);
                    UpdateUI();
                }
            }
        }

        private void UpdateUI()
        {
            // Hidden windows skip the refresh; OnEnable calls UpdateUI again, so nothing is lost.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            // Fallback when either is missing: clear the info panel's part, reset the preview,
            // hide the buy and max areas, and refresh only the toggle badges.
            if (_selectedPartName == null || _selectWeapon == null)
            {
                _weaponInfo.SelectedUpgradePartName = null;
				_weaponInfo.ShowMissionRecommended = _showMissionRecommended;
                _weaponInfo.ShowMaxUpgrades = false;
                _rifleView.ResetView();
                Utils.SetActiveFast(_buyAreasParent, false);
                Utils.SetActiveFast(_isMaxObject, false);
                foreach (var part in _upgradePartName)
                {
                    Toggle toggle = part.Toggle;
                    if (toggle && part.PartName == _upgradePartName[0].PartName) {
                        toggle.isOn = true;
                    }
                    // A part is marked recommended only when it is the best part and the weapon's
                    // current upgrade parameters still fall short of the mission's recommended ones.
                    part.Recommended.SetActive(part.PartName == _bestPartName && _selectWeapon != null && App.User.Regions.SelectedLevel.HasRecommendedWeaponParams(_selectWeapon.UpgradeParams));

					// A part's ready badge shows only when the store has a pending order for that
					// part's upgrade and the order is ready.
					var order = _selectWeapon != null ? App.Store.GetPendingOrderForItem(_selectWeapon.GetPartUpgrade(part.PartName)) : null;
					part.OrderReady.SetActive(order != null && (order.IsReady));
                }

                return;
            }
            
			_weaponInfo.SelectedUpgradePartName = _selectedPartName;
			_weaponInfo.ShowMissionRecommended = _showMissionRecommended;
			_weaponInfo.ShowMaxUpgrades = false;

            // Null when the weapon has no upgrade under this name; the buy area is then hidden and
            // the toggles are left untouched.
            UpgradablePart selectedPart = _selectWeapon.GetPartUpgrade(_selectedPartName);
            if (selectedPart == null)
            {
                _buyAreasParent.SetActive(false);
                return;
            }

            foreach (UIUpgradePartName part in _upgradePartName)
            {
                var toggle = part.Toggle;
                if (toggle && part.PartName == _selectedPartName) {
                    toggle.isOn = true;
                }
                if (App.User != null && App.User.Regions.SelectedLevel != null)
                {
                    part.Recommended.SetActive(part.PartName == _bestPartName && App.User.Regions.SelectedLevel && App.User.Regions.SelectedLevel.HasRecommendedWeaponParams(_selectWeapon.UpgradeParams));
                }
                var order = App.Store.GetPendingOrderForItem(_selectWeapon.GetPartUpgrade(part.PartName));
                part.OrderReady.SetActive(order != null && (order.IsReady));
                part.ShowLevel(true);
                part.ShowColor();
            }

            // Two is added in total to the stored level: a part stored at level 2 gives
            // upgradeLevel 3, and both the title and the buy panel receive 4.
            var upgradeLevel = _selectWeapon.Upgrades[_selectedPartName] + 1;
            _buyAreaTitleLabel.text = string.Format(Localization.Get(_buyAreaTitleText, true), upgradeLevel + 1);
            _buyPanel.UpgradeLevelNum = upgradeLevel + 1;
            _buyPanel.Item = selectedPart;

            var selectedOrder = App.Store.GetPendingOrderForItem(selectedPart);
            // The timer shows only for parts with a nonzero delivery time whose order exists and
            // is still pending; the delivered marker shows once that order is ready.
            _deliveryTimeObject.SetActive(selectedPart.DeliveryTime != TimeSpan.Zero && (selectedOrder != null && !selectedOrder.IsReady));
            _orderDeliveryedObject.SetActive(selectedOrder != null && selectedOrder.IsReady);
            Utils.SetActiveSafe(_buyAreaTitleLabel, !_deliveryTimeObject.activeSelf && _orderDeliveryedObject.activeSelf);
            // The delivery group stays visible while either marker is active.
            Utils.SetActiveFast(_dliveryGroupObject, _deliveryTimeObject.activeSelf || _orderDeliveryedObject.activeSelf);

            // When the buy panel offers no options for this item, the buy area is hidden instead
            // of shown.
            if (_buyPanel.AllowedOptions == UIBuyPanel.Options.None)
            {
                _buyAreasParent.SetActive(false);
            }
            else
            {
                ShowBuyPanel();
            }
            // The max marker shows once the selected part cannot be upgraded further.
            Utils.SetActiveFast(_isMaxObject, !_selectWeapon.Upgrades.CanUpgrade(_selectedPartName));
		}

        /// <summary>
        /// Shows the buy area either after the pending one-shot delay, through DelayedBuyPanel, or
        /// at once with its DOTween entrance replayed.
        /// </summary>
        private void ShowBuyPanel()
        {
            if (_showingBuyPanel)
            {
                return;
            }

            // Example: after an upgrade with _buyPanelDelay 0.5, the area is hidden, revealed 0.5
            // s later, and the delay is zeroed so the next refresh shows it at once.
            if (_currentBuyPanelDelay > 0)
            {
                _buyAreasParent.SetActive(false);
                _showingBuyPanel = true;
                StartCoroutine(DelayedBuyPanel(_currentBuyPanelDelay));
                _currentBuyPanelDelay = 0;
            }
            else
            {
                _buyAreasParent.SetActive(true);
                DOTweenAnimation entrance = _buyAreasParent.GetComponent<DOTweenAnimation>();
                if (entrance)
                {
                    // Rewinding first makes the entrance replay from its start even if it already
                    // finished.
                    entrance.DORewind();
                    entrance.DOPlayForward();
                }
            }
        }


        /// <summary>
        /// Reveals the buy area after the delay and plays its entrance forward, then clears
        /// _showingBuyPanel so later refreshes can show the panel again.
        /// </summary>
        private IEnumerator DelayedBuyPanel(float delay)
        {
            yield return new WaitForSeconds(delay);
            _buyAreasParent.SetActive(true);
            DOTweenAnimation entrance = _buyAreasParent.GetComponent<DOTweenAnimation>();
            if (entrance)
            {
                entrance.DOPlayForward();
            }
            _showingBuyPanel = false;
        }
		
		/// <summary>
		/// Indices past the end of the part list are ignored.
		/// </summary>
		private void OnToggleUpgradeOn(int index)
		{
			if(_upgradePartName.Count>index)
				_upgradePartName[index].Toggle.isOn = true;
		}
		
        public void ToggleValueChanged(UIUpgradePartName partToggle)
        {
            // Turn-off events are ignored, so a toggle switching off never clears the selection.
            if (partToggle.Value)
            {
				if(_isfirstSound)
				{
					 App.MenuMusic.PlayButtonClick();
				}
				else
				{
					_isfirstSound = true;
				}
				
				partToggle.test();
                // Goes through the setter, which updates the preview, hides the buy area and
                // refreshes the UI.
                SelectedPartName = partToggle.PartName;
            }
        }

        protected override void Awake()
        {
            base.Awake();

			// These subscriptions last for the window's lifetime, not only while it is enabled,
			// and OnDestroy removes them.
			App.User.Inventory.ItemUpgradeChanged += OnInventoryUpgradeChanged;
			App.User.SelectedWeaponChanged += OnWeaponChanged; 
			_buyPanel.Updated += OnBuyPanelUpdated;

           
        }
        

        public void OnDestroy()
        {
            // Unsubscribing is skipped when the App singleton is no longer valid.
            if (!Singleton<App>.IsVaild)
                return;
            App.User.Inventory.ItemUpgradeChanged -= OnInventoryUpgradeChanged;
            App.User.SelectedWeaponChanged -= OnWeaponChanged;
            _buyPanel.Updated -= OnBuyPanelUpdated;
        }

        private void OnBuyPanelUpdated()
        {
            UpdateUI();
        }
        
		private void OnWeaponChanged(WeaponData oldWeapon, WeaponData newWeapon)
		{
			UpdateUI();			
		}
        
        private void OnInventoryUpgradeChanged(ItemData item, string name, int oldValue, int newValue)
		{
			// Upgrade events for other items are ignored.
			if (item == _selectWeapon)
			{
				// The buy panel item is cleared here; UpdateUI assigns the current part again if
				// the weapon still has it.
				_buyPanel.Item = null;
				
				UpdateBestPart();
				
				// Arms the one-shot delay, so the buy area reappears _buyPanelDelay seconds after
				// the upgrade.
				_currentBuyPanelDelay = _buyPanelDelay;
				UpdateUI();
				
				// The 3D preview is refreshed only while the rifle view is active and enabled.
				if (_rifleView.isActiveAndEnabled)
				{
					_rifleView.UpdateData();
					_rifleView.SetPartPreview(_selectedPartName);
					_rifleView.ShowUpgradeFeedback(name);
				}
				GetComponent<AudioSource>().PlayOneShot(_upgradeSound);
				// If the weapon at full upgrade can meet the mission's recommended parameters,
				// selection jumps to the best part.
				if (_showMissionRecommended)
				{
					if (App.User.Regions.SelectedLevel != null && !App.User.Regions.SelectedLevel.HasRecommendedWeaponParams(_selectWeapon.MaxParams) && _bestPartName != null)
					{
						// Going through the setter means nothing happens if the best part is
						// already selected.
						SelectedPartName = _bestPartName;
					}
				}
			}
		}
		
		private void OnEnable()
		{
			Utils.SetActiveFast(_mask.gameObject, true);
			// Cancels any pending DelayedBuyPanel from a previous opening; the buy area is then
			// shown directly and the pending flag reset.
			StopAllCoroutines ();

			_buyAreasParent.SetActive(true);
			_showingBuyPanel = false;
			
			UpdateBestPart();
			
			if (_bestPartName != null)
			{
				// Assigned to the field directly, so the setter's refresh does not run before the
				// weapon is shown in the preview.
				_selectedPartName = _bestPartName;
			}

			 _rifleView.ShowWeapon(_selectWeapon, false);

			 _weaponInfo.SelectedWeapon = _selectWeapon;
			 UpdateUI(); 
			 
			 // With no weapon yet, the part buttons are left as they are.
            if(_selectWeapon != null)
            {                
                IEnumerable<UpgradablePart> upgradableParts = _selectWeapon.UpgradableParts;
                foreach (UIUpgradePartName part in _upgradePartName)
                {                    
                    // A toggle stays visible only when the weapon has an upgradable part with the
                    // same name.
                    part.gameObject.SetActive(upgradableParts.Any(p => p.PartName == part.PartName));
                }
            }            
            StartCoroutine(ResetScroll(false));

			// The handler is added on each enable and removed on each disable, so it is attached
			// at most once at a time.
			_rectScrollCenter= _weaponsScroll.transform.GetComponent <UIScrollToMiddle>();
			
			if(_rectScrollCenter)
				_rectScrollCenter.UpgradeChoiceMove +=OnToggleUpgradeOn;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			// Every toggle is turned off, so the next opening starts with none selected.
			foreach (UIUpgradePartName part in  _upgradePartName)
			{
                Toggle toggle = part.Toggle;
				if(toggle.isOn)
					toggle.isOn = false;
			}
			
			Utils.SetActiveFast(_mask.gameObject, false);
			
			if(_rectScrollCenter)
				_rectScrollCenter.UpgradeChoiceMove -=OnToggleUpgradeOn;
			// The next opening again plays no click for its first toggle.
			_isfirstSound = false;
		}

		/// <summary>
		/// Waits one frame unless instant, then yields every frame until two seconds of real time
		/// have passed.
		/// </summary>
		private IEnumerator ResetScroll(bool instant)
		{
			if (!instant)
			{
				yield return null;
			}

			float realtimeSinceStartup = Time.realtimeSinceStartup;

			while (Time.realtimeSinceStartup - realtimeSinceStartup < 2f)
			{
				yield return null;
			}
		}
        
        /// <summary>
        /// Picks the part to recommend for the mission. Nothing is recommended when even the fully
        /// upgraded weapon can't meet the recommended parameters, or when the candidate part has
        /// no soft or hard currency cost. Without a recommendation, selection falls back to "Body"
        /// if none exists.
        /// </summary>
        private void UpdateBestPart()
        {
            // With no weapon, no part is recommended.
            if (_selectWeapon != null)
            {
                LevelData selectedLevel = App.User.Regions.SelectedLevel;
                WeaponData selectedWeapon = _selectWeapon;
                IParams targetParams = null;
                // targetParams stays null when no level is selected.
                if (selectedLevel != null)
                {
                    targetParams = selectedLevel.WeaponRequirements;
                }
                UpgradablePart bestPart;
                // A part is picked from the level's requirements only when
                // HasRecommendedWeaponParams is false for the fully upgraded params.
                if (!App.SelectedLevel.HasRecommendedWeaponParams(selectedWeapon.MaxParams))
                {
                    bestPart = selectedWeapon.GetBestPartUpgrade(targetParams);
                }
                else
                {
                    bestPart = null;
                }
				if(bestPart != null)
					_bestPartName = !bestPart.SoftCurrencyCost.HasValue && !bestPart.HardCurrencyCost.HasValue ? null : bestPart.PartName;
				else
					_bestPartName = null;

                // The preview shows the recommended part; failing that, "Body" when no part is
                // selected yet, otherwise the current part.
                if (_bestPartName != null)
                {
                    _rifleView.SetPartPreview(_bestPartName);
                }
                else if (string.IsNullOrEmpty(_selectedPartName))
                {
                    _rifleView.SetPartPreview("Body");
                    _selectedPartName = "Body";
                }
                else
                {
                    _rifleView.SetPartPreview(_selectedPartName);
                }
            }
            else
            {
                _bestPartName = null;
            }
        }
	}
}
