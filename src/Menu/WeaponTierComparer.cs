/*
 * Displays a weapon's tier check. Setup stores the flag, shows exactly one of the two icons and
 * prints the region's maximum tier.
 */
using UnityEngine;

namespace Menu
{
	public class WeaponTierComparer : AbstractWeaponComparer
	{
		[SerializeField]
		private UILabel _labelMaxTier;
		[SerializeField]
		private GameObject _iconCheckmark;
		[SerializeField]
		private GameObject _iconRequired;
		private bool _isRequirementMet;

		/// <summary>
		/// Until Setup runs, the flag is false, so Status reads Required.
		/// </summary>
		public override WeaponParamStatus Status { get { return _isRequirementMet ? WeaponParamStatus.Ok : WeaponParamStatus.Required; } }

		public void Setup(bool isRequirementMet, int regionMaxTier)
		{
			_isRequirementMet = isRequirementMet;
			_iconRequired.SetActive(!isRequirementMet);
			_iconCheckmark.SetActive(isRequirementMet);
			_labelMaxTier.text = regionMaxTier.ToString();
		}
	}
}
