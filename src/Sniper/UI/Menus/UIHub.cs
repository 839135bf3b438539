/*
 * Drives the hub's menu tabs and two badges that show when ready upgrade orders are waiting.
 * Toggle changes from tab pins open the matching screen through _menus. UpdateUI recomputes the
 * badges on enable, on resume from pause and whenever the store reports a delivered order. The
 * store subscription is made in Awake and dropped in OnDestroy, so it also fires while the hub is
 * disabled.
 */
using UnityEngine;
using WeaponDatas;
using System.Linq;
using Store;
using TelneDor.Menu;
using UnityEngine.UI;

namespace Sniper.UI.Menus {
	public class UIHub : UIWindow {
		[SerializeField]
		private GameObject _upgradesArrivedCurrentWeapon;
		[SerializeField]
		private GameObject _upgradesArrivedAsenal;
		[SerializeField]
		private UIControl _menus;
		[SerializeField]
		private UIScreen _mission;
		[SerializeField]
		private UIScreen _arsenal;
		[SerializeField]
		private UIScreen _upGrades;
		[SerializeField]
		private UIScreen _packageObject;
		[SerializeField]
		private Toggle _missionToggle;

		protected override void Awake()
		{
			base.Awake();
			App.Store.OrderUpdated += OnOrderUpdated;
		}

		public void OnEnable()
		{
			// Each time the hub is enabled, turning the mission tab on resets the hub to the
			// mission tab.
			_missionToggle.isOn = true;
			UpdateUI ();
		}

		public void OnApplicationPause(bool pause)
		{
			if (!pause) {
				UpdateUI ();
			}
		}

		public void OnDestroy()
		{
			if (App.IsVaild)
			{
				App.Store.OrderUpdated -= OnOrderUpdated;
			}
		}

        public void ToggleValueChanged(UIMenuTypePin pin)
        {
            if (!pin.Islocked)
            {
                // Toggles in a group report both switching off and switching on; only the pin
                // turning on opens its screen.
                if (pin.GetComponent<Toggle>().isOn)
                {
                    OnMenuClick(pin.NowType);
                }
            }
        }
        private void OnMenuClick(MenuType menuType)
        {
            switch (menuType)
            {
                case MenuType.Package:
                    {
                        _menus.ShowScreen(_packageObject);
                        break;
                    }
                case MenuType.Arsenal:
                    {
                        _menus.ShowScreen(_arsenal);
                        break;
                    }
                // The Task tab opens no screen here.
                case MenuType.Task:
                    {
                        break;
                    }
                case MenuType.UpGrades:
                    {
                        _menus.ShowScreen(_upGrades);
                        break;
                    }
            }
        }

		#region events

		private void OnOrderUpdated(Store.Order order, bool deliverd)
		{
			if (deliverd) {
				UpdateUI();
			}
		}

		#endregion

		#region UI

		private void UpdateUI()
		{
			WeaponData currentWeapon = App.User.SelectedWeapon;
			// The first badge shows for any ready pending order for an upgradable part of the
			// selected weapon. The second shows for ready parts of any other weapon, so both
			// badges can show at once.
			this._upgradesArrivedCurrentWeapon.SetActive(App.Store.PendingOrders.Any(o => 
				{
					UpgradablePart upgradable = o.Item as UpgradablePart;
					return upgradable != null && upgradable.WeaponData == currentWeapon && o.IsReady;
				}));
			this._upgradesArrivedAsenal.SetActive(App.Store.PendingOrders.Any(o => 
				{
					UpgradablePart upgradable = o.Item as UpgradablePart;
					return upgradable != null && upgradable.WeaponData != currentWeapon && o.IsReady;
				}));
		}

		#endregion
	}
}
