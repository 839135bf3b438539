using UnityEngine;
using WeaponDatas;

namespace Sniper.UI.Menus
{
	/// <summary>
	/// The upgrade screen's model of a weapon: its store model in the slot, with the previewed part at
	/// its next level, and an effect where a part was upgraded.
	/// </summary>
	public class UIRifleView : MonoBehaviour
	{
		[SerializeField]
		private Transform _weaponSlot;
		[SerializeField]
		private ParticleSystem _upgradeEffect;

		private WeaponData _weapon;
		private WeaponStore _weaponStore;
		private string _previewPart;

		/// <summary>
		/// A weapon that isn't ready is asked for and shows no model.
		/// </summary>
		public void ShowWeapon(WeaponData weapon, bool showMaxPart)
		{
			_weapon = weapon;
			if (_weaponStore)
			{
				Destroy(_weaponStore.gameObject);
				_weaponStore = null;
			}
			if (weapon == null)
				return;

			if (!weapon.IsReady)
			{
				weapon.Request();
				return;
			}
			_weaponStore = Instantiate(weapon.PrefabStore, _weaponSlot).GetComponent<WeaponStore>();
			_weaponStore.ShowMaxPart = showMaxPart;
			UpdateData();
		}

		public void SetPartPreview(string partName)
		{
			_previewPart = partName;
			UpdateData();
		}

		public void ResetView()
		{
			SetPartPreview(null);
		}

		public void UpdateData()
		{
			if (!_weaponStore)
				return;

			_weaponStore.Data = _weapon;
			if (_previewPart != null)
			{
				_weaponStore.ShowParts(_weapon.GetUpgradeParamsForPart(_previewPart));
			}
		}

		public void ShowUpgradeFeedback(string partName)
		{
			_upgradeEffect.Play();
		}
	}
}
