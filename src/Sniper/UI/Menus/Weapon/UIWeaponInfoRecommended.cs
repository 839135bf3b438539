using UnityEngine;

namespace Sniper.UI.Menus.Weapon
{
	/// <summary>
	/// The selected level's requirements on the weapon info: a row per parameter, judged on the weapon
	/// and on the selected part's next level.
	/// </summary>
	public class UIWeaponInfoRecommended : MonoBehaviour
	{
		private string _selectedUpgreadePartName;

		public string SelectedUpgreadePartName
		{
			get { return _selectedUpgreadePartName; }
			set
			{
				_selectedUpgreadePartName = value;
				UpdateUI();
			}
		}

		private void OnEnable()
		{
			UpdateUI();
		}

		private void UpdateUI()
		{
			if (!gameObject.activeInHierarchy)
				return;

			var weapon = GetComponentInParent<UIWeaponInfo>().SelectedWeapon;
			var level = App.SelectedLevel;
			if (weapon == null || level == null)
				return;

			var upgrade = string.IsNullOrEmpty(_selectedUpgreadePartName) ? null : weapon.GetUpgradeParamsForPart(_selectedUpgreadePartName);
			foreach (var row in GetComponentsInChildren<UIWeaponInfoParamComparer>(true))
			{
				row.SetParams(weapon.UpgradeParams, level.WeaponRequirements, App.User.IsUpgradeRequired, upgrade);
			}
		}
	}
}
