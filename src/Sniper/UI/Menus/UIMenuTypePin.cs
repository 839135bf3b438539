/*
 * Holds a menu tab's type and lock flag, both set in the inspector and read by the hub when the
 * tab's toggle changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus
{
	public class UIMenuTypePin : MonoBehaviour {
		[SerializeField]
		private MenuType _nowType;
        [SerializeField]
        private bool _islocked=false;

        public MenuType NowType
		{
			get
			{
				return this._nowType;
			}
		}

		public bool Islocked
		{
			get
			{
				return this._islocked;
			}
		}

	}
}
