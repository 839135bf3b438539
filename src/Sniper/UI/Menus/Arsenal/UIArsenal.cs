using System.Collections.Generic;
using System.Linq;
using Sniper.UI.Menus.Buy;
using TelneDor.Menu;
using TelneDor.Util;
using UnityEngine;
using WeaponDatas;

namespace Sniper.UI.Menus.Arsenal
{
	/// <summary>
	/// The arsenal: a row per weapon of the selected category, or per special weapon; a row switched
	/// on selects its weapon, which Equip gives the player when owned. The buy panel sells the selected
	/// weapon while it isn't owned; a buy shows the weapon's thanks, whose 3D view equips it.
	/// </summary>
	public class UIArsenal : UIWindow
	{
		[SerializeField]
		private UIArsenalWeaponToggle _weaponToggle;
		[SerializeField]
		private Transform _weaponGrid;
		[SerializeField]
		private UIBuyPanel _buyPanel;
		[SerializeField]
		private UIBuyWeaponThanks _buyWeaponThanks;

		private readonly List<UIArsenalWeaponToggle> _toggles = new List<UIArsenalWeaponToggle>();
		private Category _selecetedCategory = Category.SniperRifle;
		private bool _showSpecial;
		private WeaponData _selectWeapon;

		/// <summary>
		/// Shows the category's weapons, leaving the special ones.
		/// </summary>
		public Category SelecetedCategory
		{
			get { return _selecetedCategory; }
			set
			{
				_selecetedCategory = value;
				_showSpecial = false;
				UpdateUI();
			}
		}

		public bool ShowSpecial
		{
			get { return _showSpecial; }
			set
			{
				_showSpecial = value;
				UpdateUI();
			}
		}

		/// <summary>
		/// Shows the weapon's own list: the special weapons, or its category.
		/// </summary>
		public WeaponData SelectWeapon
		{
			get { return _selectWeapon; }
			set
			{
				_selectWeapon = value;
				_showSpecial = value.IsSpecial;
				if (!_showSpecial)
					_selecetedCategory = value.WeaponCatagory;
				UpdateUI();
			}
		}

		public void Equip()
		{
			if (_selectWeapon != null && _selectWeapon.Owend)
			{
				App.User.SelectedWeapon = _selectWeapon;
				UpdateUI();
			}
		}

		private void OnEnable()
		{
			if (_selectWeapon == null)
			{
				_selectWeapon = App.User.SelectedWeapon;
			}
			UpdateUI();
		}

		private void UpdateUI()
		{
			if (!gameObject.activeInHierarchy)
				return;

			var weapons = App.User.Inventory.OfType<WeaponData>().Where(w => _showSpecial ? w.IsSpecial : !w.IsSpecial && w.WeaponCatagory == _selecetedCategory).ToList();
			while (_toggles.Count < weapons.Count)
			{
				var toggle = Instantiate(_weaponToggle, _weaponGrid);
				toggle.Toggle.onValueChanged.AddListener(on =>
				{
					if (on && toggle.Data != _selectWeapon)
					{
						SelectWeapon = toggle.Data;
					}
				});
				_toggles.Add(toggle);
			}
			for (int i = 0; i < _toggles.Count; i++)
			{
				_toggles[i].gameObject.SetActiveFast(i < weapons.Count);
				if (i < weapons.Count)
				{
					_toggles[i].Data = weapons[i];
					_toggles[i].Value = weapons[i] == _selectWeapon;
				}
			}
			bool sold = _selectWeapon != null && !_selectWeapon.Owend;
			_buyPanel.gameObject.SetActiveFast(sold);
			if (sold)
				_buyPanel.Set(_selectWeapon, OnBought, 1, UIBuyPanel.Options.Soft | UIBuyPanel.Options.Hard);
		}

		private void OnBought(bool success)
		{
			if (success)
			{
				UpdateUI();
				_buyWeaponThanks.Show(_selectWeapon, _selectWeapon.Title);
			}
		}
	}
}
