namespace Store.Offer.StartupBanner.UI
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;
	using Sniper.UI.Menus;
	using Sniper.UI.Menus.Arsenal;
	using TelneDor.Menu;
	using TelneDor.Util;
	using TelneDor.Core;

	public class UIStartupWeaponBanner : UIStartupBanner
	{ 
		[SerializeField] Transform _weaponSlot;

		[SerializeField] GameObject _weaponCamera;

		[SerializeField] UIWeaponDownloadStatus _weaponDownloadStatus;

		[SerializeField] UIWindowManager _popupsManager;

		[SerializeField] Text _discountLabel;

		[SerializeField] Text _weaponTitle;

		[SerializeField] Text _extraInfo;

		[SerializeField] GameObject _timeObject;

		[SerializeField] Text _timeText;

		[SerializeField] UIRifleView _rifleView;
		[SerializeField] UIControl _control;
		[SerializeField] UIArsenal _arsenal;

		[SerializeField] DOTweenAnimation _tween;

		WeaponStore _weaponStoreInstance;

		WeaponDatas.WeaponData _weapon;

		/// <summary>
		/// The weapon to be shown as a reward.
		/// If weapon is already in cache layers this becomes null and player can see that weapon immediately
		/// But if weapon is not downloaded yet then this one becomes non-null and we download it and then at next frame show weapon
		/// </summary>
		WeaponDatas.WeaponData _pendingWeapon;

		float _lastTime;

		public override StartupBannerType Type
		{
			get { return StartupBannerType.Weapon; }
		}

		UIWindowManager Manager
		{
			get { return _popupsManager; }
		}

		public override bool CanShow
		{
			get { return App.Offers.WeaponSale.GetBestDiscountWeapon() != null; }
		}

		public override Dictionary<string, object> Parameters
		{
			get { return new Dictionary<string, object>() { { "Weapon", _weapon.Name }, { "Discount", _weapon.Discount } }; }
		}

		/// <summary>
		/// With no discounted weapon the banner is never shown, which keeps _weapon non-null for
		/// OnEnable and Update.
		/// </summary>
		public override void Show()
		{
			// First get the best discount weapon
			_weapon = App.Offers.WeaponSale.GetBestDiscountWeapon();
			if (_weapon == null)
				return;

			base.Show();
		}

		/// <summary>
		/// This is here just to make sure UI isn't able to display if weapon data isn't found
		/// </summary>
		void OnEnable()
		{
			if (_weapon == null)
			{
				gameObject.SetActive(false);
				return;
			}
			
			_weaponTitle.text = _weapon.Title + " " + _weapon.WeaponCategoryText;
			
			_discountLabel.text = Localization.Format("DiscountPercentFormat", _weapon.Discount);

			FillExtraInfo();

			if (_rifleView)
				_rifleView.gameObject.SetActive(false);

			ShowWeapon();
		}

		void OnDisable()
		{
			if(_rifleView != null)
				_rifleView.gameObject.SetActive(true);
			// Disabling the banner also dismisses its parent popup, so hiding it from elsewhere
			// closes the whole offer.
			_parentPopup.Dismiss();
		}

		void Update()
		{
			// While a download is pending, Request is repeated every frame until IsReady, then the
			// weapon is built once.
			if (_pendingWeapon != null)
			{
				if (_pendingWeapon.IsReady)
				{
					ShowWeapon();
					_pendingWeapon = null;
				}
				else
				{
					_pendingWeapon.Request();
				}
			}
				
			else
			{
				// The preview camera stays on only while this popup is the sole one open, so the
				// 3D model does not draw over other popups.
				_weaponCamera.SetActive(Manager.ActivePopupCount <= 1);
			}

			if (_timeObject != null)
			{
				if (_weapon == null)
				{
					_timeObject.SetActive(false);
				}
				else if (_weapon.DiscountExpireDate != DateTime.MinValue && _weapon.DiscountExpireDate != DateTime.MaxValue && _weapon.DiscountExpireDate.Ticks != 0 && _weapon.DiscountExpireDate > AppDateTime.UtcNow)
				{
					_timeObject.SetActive(true);
					_timeText.text = TimeUtils.FormatTimeSpanShorter(_weapon.DiscountExpireDate - AppDateTime.UtcNow);
				}
				else
				{
					_timeObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// This is actual function which simply shows the weapon along with animation to the player (after ensuring its downloading)
		/// If weapon is not downloaded then this function also sets up the _pendingWeapon that ensures we'll show weapon once its actually downloaded.
		/// </summary>
		void ShowWeapon()
		{
			if (_weapon.IsReady)
			{
				// The previous preview is destroyed first, so repeated calls never stack several
				// models in the slot.
				if (_weaponStoreInstance != null)
				{
					Destroy(_weaponStoreInstance.gameObject);
				}

				_weaponStoreInstance = Instantiate(_weapon.PrefabStore).GetComponent<WeaponStore>();
				_weaponStoreInstance.transform.parent = _weaponSlot;
				_weaponStoreInstance.transform.ResetLocal();
				_weaponStoreInstance.ShowGroundClip = false;
				_weaponStoreInstance.ShowMaxPart = true;
				_weaponStoreInstance.ShowPartWithTween = false;
				_weaponStoreInstance.Data = _weapon;
				// Rewinding before playing restarts the intro animation each time a model is
				// shown.
				_tween.DORewind();
				_tween.DOPlayForward();
			}
			else
			{
				_pendingWeapon = _weapon;
				_weapon.Request();
			}

			// Shows the download status of the selected weapon
			_weaponDownloadStatus.SelectedWeapon = _weapon;
		}

		public override void OnAccept()
		{
			base.OnAccept();

			_arsenal.SelectWeapon = _weapon;

			_control.ShowScreen(App.MenusScreen.Arsenal);
			_parentPopup.Dismiss();
		}

		/// <summary>
		/// Fill the special text after testing usability and other things.
		/// </summary>
		void FillExtraInfo()
		{
			if (_weapon == null)
			{
				if (_extraInfo.gameObject != null)
				{
					_extraInfo.gameObject.SetActive(false);
				}

				return;
			}
			LevelData lastSpecOps = _weapon.LastUsableSpecOps();
			// Region and level numbers are zero-based, so one is added for display: region 2 shows
			// as 3.
			int currentWeaponRegion = lastSpecOps.Region.Number + 1;
			int currentWeaponLevel = lastSpecOps.Number + 1;

			bool showWeaponUsability = ShouldShowUsability(lastSpecOps);
			bool showCurrentCity = ShouldShowCurrentCity();
			
			if (_extraInfo != null)
			{
				_extraInfo.gameObject.SetActive(true);
				// Text appears only when usability applies; the city line is added only inside
				// that case.
				_extraInfo.text = showWeaponUsability ? String.Format(Localization.Get("OneTimeOfferWeaponUsability"), currentWeaponRegion, currentWeaponLevel) + Environment.NewLine + (showCurrentCity ? String.Format(Localization.Get("OneTimeOfferCurrentCity"), App.User.CurrentProgressTier) : string.Empty) : string.Empty;
			}
		}

		bool ShouldShowCurrentCity()
		{
			return _weapon.MaxTier >= App.User.CurrentProgressTier;
		}

		bool ShouldShowUsability(LevelData levelData)
		{
			// Usability is shown only for sniper rifles that unlock in a region beyond the
			// player's top region.
			return _weapon.WeaponCatagory == WeaponDatas.Category.SniperRifle && levelData.Region.Number > App.User.Regions.Top.Number;
		}
	}

}
