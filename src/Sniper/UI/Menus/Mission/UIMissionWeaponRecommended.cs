/*
 * Keeps a mission screen's parameter grid comparing the selected weapon with the selected level's
 * requirements. Weapon-change, upgrade and level-change events, subscribed in Awake and removed in
 * OnDestroy, call UpdateUI, which gathers upgrade params, requirements, allowed categories and
 * tier settings and hands them to each comparer child. Enabling refreshes one frame later, and
 * Update then enables scrolling only when more than four grid children are active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using WeaponDatas;
using Sniper.UI.Menus.Weapon;

namespace Sniper.UI.Menus.Mission {
	public class UIMissionWeaponRecommended : MonoBehaviour
	{
		[SerializeField] Transform _paramsRoot;
		[SerializeField] ScrollRect  _missionScrollView;
		[SerializeField] Transform _regionPos;

		WeaponDatas.WeaponData _selectWeapon;
		/// <summary>
		/// Starts true so the first Update sizes scrolling; every UpdateUI call sets it again to
		/// force a recount.
		/// </summary>
		bool _missionScrollChanged = true;

		public void Awake ()
		{
			App.User.SelectedWeaponChanged += OnWeaponChanged;
			App.User.Inventory.ItemUpgradeChanged += OnItemUpgradeChanged;
			App.OnSelectedLevelChanged += OnSelectLevelChanged;
		}

		public void OnEnable ()
		{
			_selectWeapon = App.User.SelectedWeapon;

			StartCoroutine (LateUpdateUI ());
		}

		void Update() 
		{
			if (_missionScrollView && _missionScrollChanged) {
				int childCount = 0;
				foreach (Transform trans in _paramsRoot) {
					if (trans.gameObject.activeInHierarchy)
						childCount++;
				}

				// Five active children enable scrolling, four or fewer disable it; hidden
				// children, such as an inactive tier comparer, are not counted.
				_missionScrollView.enabled = childCount > 4;
				_missionScrollChanged = false;
			}
		}

		IEnumerator LateUpdateUI ()
		{
			yield return null;

			UpdateUI ();
		}

		public void OnDestroy ()
		{
			// Unsubscribing reads App.User, so it runs only while the App singleton reports itself
			// valid.
			if (TelneDor.Core.Singleton<App>.IsVaild) {
				App.User.SelectedWeaponChanged -= OnWeaponChanged;
				App.User.Inventory.ItemUpgradeChanged -= OnItemUpgradeChanged;
				App.OnSelectedLevelChanged -= OnSelectLevelChanged;
			}
		}

		/// <summary>
		/// Orders higher Status first, then tier comparers before info comparers before others.
		/// Example: equal status, a info (1), b tier (2) returns 1, placing b ahead.
		/// </summary>
		int SortGrid(Transform a, Transform b)
		{
			UIAbstractWeaponComparer aComp = a.GetComponent<UIAbstractWeaponComparer>();
			UIAbstractWeaponComparer bComp = b.GetComponent<UIAbstractWeaponComparer>();

			int status = (int)bComp.Status - (int)aComp.Status;
			if(status != 0) 
				return status;

			return RankForComparer(bComp) - RankForComparer(aComp);
		}

		int RankForComparer(UIAbstractWeaponComparer comparer)
		{
			if(comparer is UIWeaponTierComparer) return 2;
			if(comparer is UIWeaponInfoComparer) return 1;
			return 0;
		}

		void OnSelectLevelChanged()
		{
			UpdateUI ();
		}

		void OnItemUpgradeChanged (ItemData item, string partName, int oldLevel, int newLevel)
		{
			// Only upgrades to the shown weapon refresh the grid.
			if (item == _selectWeapon) {
				UpdateUI ();
			}
		}
		
		void OnWeaponChanged (WeaponData oldWeapon, WeaponData newWeapon)
		{
			_selectWeapon = newWeapon;
			UpdateUI ();
		}

		void UpdateUI ()
		{
			_missionScrollChanged = true;

			LevelData level = App.SelectedLevel;

			// The scroll flag is already set, so Update recounts even when this returns early.
			if (_selectWeapon == null
				|| level == null)
				return;

			IParams currentParams = _selectWeapon.UpgradeParams;
			IParams weaponRequirements = level.WeaponRequirements;
			bool missionUpgradeRequired = App.User.IsUpgradeRequired;
			// The tier row shows only when tier use is blocked and the level is a progress level.
			bool blockProgress = App.BlockUseWeaponTiers && level.IsProgressLevel;
			int maxTier = App.User.CurrentProgressTier;
			List<Category> allowedCategories = level.AllowedWeaponCategories;

			UpdateInfoGrid(currentParams, weaponRequirements, allowedCategories, _selectWeapon, missionUpgradeRequired, blockProgress, maxTier);

			if (_regionPos) {
				_paramsRoot.localPosition = _regionPos.localPosition;
			}
		}

		public void UpdateInfoGrid(IParams currentParams, IParams weaponRequirements, List<Category> allowedCategories, WeaponData selectedWeapon, bool upgradeRequired, bool shouldShowMaxTier, int maxTier)
		{
			var infoGrid = _paramsRoot;

			foreach(Transform trans in infoGrid) {
				UIWeaponInfoComparer infoComp = trans.GetComponent<UIWeaponInfoComparer>();
				if (infoComp) {
					infoComp.SetParams(selectedWeapon.WeaponCatagory, allowedCategories, upgradeRequired);
				}

				UIWeaponInfoParamComparer infoParamComp = trans.GetComponent<UIWeaponInfoParamComparer>();
				if (infoParamComp) {
					infoParamComp.SetParams(currentParams, weaponRequirements, upgradeRequired, null);
				}

				UIWeaponTierComparer tierComp = trans.GetComponent<UIWeaponTierComparer>();
				if (tierComp) {
					// Hiding it also removes it from Update's active-child count.
					tierComp.gameObject.SetActive(shouldShowMaxTier);
					if (shouldShowMaxTier) {
						tierComp.Setup(selectedWeapon.IsTierUsabe, maxTier);
					}
				}
			}
		}
	}
}
