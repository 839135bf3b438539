/*
 * Shows whether a weapon meets a region's tier requirement. Setup stores the result, shows either
 * the checkmark or the required icon, and writes the region's maximum tier. Status then reports Ok
 * or Required from the stored flag.
 */
using UnityEngine;
using UnityEngine.UI;

using Sniper.UI.Menus.Weapon;
using TelneDor.Util;

namespace Sniper.UI.Menus.Weapon
{
    public class UIWeaponTierComparer : UIAbstractWeaponComparer
	{
        [SerializeField] Text _labelMaxTier;
        [SerializeField] GameObject _iconCheckmark;
        [SerializeField] GameObject _iconRequired;
		
        /// <summary>
        /// Stays false until Setup runs, so Status reports Required before then.
        /// </summary>
        bool _isRequirementMet;

        public override WeaponParamStatus Status
        {
            get {
                if (_isRequirementMet)
					return WeaponParamStatus.Ok;
                else
                    return WeaponParamStatus.Required;
            }          
        }

        public void Setup(bool isRequirementMet, int regionMaxTier)
        {
            this._isRequirementMet = isRequirementMet;


			_iconRequired.SetActive(!isRequirementMet);
			_iconCheckmark.SetActive(isRequirementMet);
            // A region maximum tier of 3 is shown as "R3".
            _labelMaxTier.text = "R"+regionMaxTier;
        }
	}

}
