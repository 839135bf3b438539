using TelneDor.Util;
using UnityEngine;
using WeaponDatas;

namespace Sniper.UI.Menus
{
	/// <summary>
	/// Shows that the selected weapon's model is loading until the weapon is ready.
	/// </summary>
	public class UIWeaponDownloadStatus : MonoBehaviour
	{
		[SerializeField]
		private GameObject _downloadingObject;

		public WeaponData SelectedWeapon { get; set; }

		private void Update()
		{
			_downloadingObject.SetActiveFast(SelectedWeapon != null && !SelectedWeapon.IsReady);
		}
	}
}
