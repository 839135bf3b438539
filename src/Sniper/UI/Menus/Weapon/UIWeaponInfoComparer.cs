/*
 * A row widget that shows whether a weapon category suits a mission. SetParams stores the selected
 * category, the allowed list and a required flag, then redraws. The row is visible only when its
 * own serialized category is in the allowed list. It lights one icon from Status: Ok when the
 * selected category is allowed, otherwise Required or Recommended depending on the flag.
 */
namespace Sniper.UI.Menus.Weapon
{

	using System;
	using System.Collections.Generic;
	
	using UnityEngine;
	using UnityEngine.UI;
	using TelneDor.Util;

	
    public class UIWeaponInfoComparer : UIAbstractWeaponComparer
	{
		
		[SerializeField]  WeaponDatas.Category		_catagory;

        [SerializeField] GameObject _sniperCatagory;
        [SerializeField] GameObject _shotAssitCatagory;
        [SerializeField] GameObject _pistolCatagory;


        [SerializeField]  GameObject			_recommendedIcon;
		[SerializeField]  GameObject			_requiredIcon;
		[SerializeField]  GameObject			_OkIcon;
		[SerializeField]  GameObject			_orObject;
        [SerializeField] Text _TypeWeapon;

        /// <summary>
        /// Null until SetParams runs; Status reads it without a null check, so SetParams must be
        /// called first.
        /// </summary>
        List<WeaponDatas.Category>	_allowedCategories;
		WeaponDatas.Category		_selectedCategory;
		bool						_required;
		
        /// <summary>
        /// Write-only: the "or" separator shows on every row except the one marked last.
        /// </summary>
        public bool IsLast { set
            {
				if (_orObject != null)
                {
                    _orObject.SetActive(!value);
                }	
            }
        }
		
		public override WeaponParamStatus Status
		{ get
			{ 
				
				// Example: selected SniperRifle with allowed [Pistol] and required true gives
				// Required; with allowed [SniperRifle] it gives Ok.
				if (_allowedCategories.Contains(_selectedCategory))
					return WeaponParamStatus.Ok;

				if (_required) 
					return WeaponParamStatus.Required;
				
				else return WeaponParamStatus.Recommended;
			}
		}
		
        public void SetParams(WeaponDatas.Category selectedCategory, List<WeaponDatas.Category> allowedCategories, bool required)
        {
            _selectedCategory = selectedCategory;
            _allowedCategories = allowedCategories;
            _required = required;

            UpdateUI();
        }

		private void UpdateUI()
		{
            // A null or empty list hides the row.
            if (_allowedCategories == null || _allowedCategories.Count == 0)
            {
                gameObject.SetActive(false);
                return;
            }
            // Visibility depends on this row's own _catagory, while the icons describe the
            // selected category.
            gameObject.SetActive(_allowedCategories.Contains(_catagory));
            
            var status = Status;
            _OkIcon.SetActive(status == WeaponParamStatus.Ok);
            _recommendedIcon.SetActive(status == WeaponParamStatus.Recommended);
            _requiredIcon.SetActive(status == WeaponParamStatus.Required);

            // Category visuals and the type label update only when all three category objects are
            // assigned; any other category leaves the label unchanged.
            if (_sniperCatagory && _shotAssitCatagory && _pistolCatagory)
            {
                _sniperCatagory.SetActive(_catagory == WeaponDatas.Category.SniperRifle);
                _shotAssitCatagory.SetActive(_catagory == WeaponDatas.Category.AssaultRifle);
                _pistolCatagory.SetActive(_catagory == WeaponDatas.Category.Pistol);
                if(_catagory == WeaponDatas.Category.SniperRifle)
                {
                    _TypeWeapon.text = Localization.Get("ShopSniperType");
                }
                else if (_catagory == WeaponDatas.Category.AssaultRifle)
                {
                    _TypeWeapon.text = Localization.Get("ShopShotGunType");
                }else if(_catagory == WeaponDatas.Category.Pistol)
                {
                    _TypeWeapon.text = Localization.Get("WeaponCategoryPistol");
                }                
            }
        }
	}
}
