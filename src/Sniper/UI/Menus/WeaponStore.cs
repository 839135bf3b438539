using DG.Tweening;
using TelneDor.Util;
using UnityEngine;
using WeaponDatas;

namespace Sniper.UI.Menus
{
	/// <summary>
	/// A weapon's model in the menus: a slot per part, named for it, holding the prefab that the
	/// weapon's parameters give that part, over the ground clip.
	/// </summary>
	public class WeaponStore : MonoBehaviour
	{
		[SerializeField]
		private GameObject _groundClip;
		[SerializeField]
		private Transform[] _partSlots = new Transform[0];

		private WeaponData _data;

		public bool ShowGroundClip
		{
			get { return _groundClip && _groundClip.activeSelf; }
			set { _groundClip.SetActiveFast(value); }
		}

		public bool ShowPartWithTween { get; set; }

		public bool ShowMaxPart { get; set; }

		/// <summary>
		/// Shows the weapon's parts as bought, or at their last level with ShowMaxPart.
		/// </summary>
		public WeaponData Data
		{
			get { return _data; }
			set
			{
				_data = value;
				ShowParts(ShowMaxPart ? value.MaxParams : value.UpgradeParams);
			}
		}

		/// <summary>
		/// Puts each part's prefab of these parameters in its slot, popping in with ShowPartWithTween.
		/// </summary>
		public void ShowParts(IParams weaponParams)
		{
			foreach (var slot in _partSlots)
			{
				foreach (Transform old in slot)
				{
					Destroy(old.gameObject);
				}
				var prefab = weaponParams.GetPrefabForPart(slot.name);
				if (prefab == null)
					continue;

				var part = Instantiate(prefab, slot);
				if (ShowPartWithTween)
				{
					part.transform.localScale = Vector3.zero;
					part.transform.DOScale(1f, 0.3f);
				}
			}
		}
	}
}
