/*
 * Lets the player pick a mission type from a row of pins and opens the matching menu screen. The
 * current type is kept in _nowType. Changing it through Nowtype, enabling the window or a change
 * in the user's energy calls UpdateUI, which pushes the selection and the energy figures into
 * every pin. The energy subscription is added in OnEnable and removed in OnDisable, so it lasts
 * only while the window is enabled.
 */
using TelneDor.Menu;
using WeaponDatas;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus.Mission
{
	public class UIMainMissionTypeWindow : UIWindow
	{
		[SerializeField]
		private UIScreen _pvpScreen;
		[SerializeField]
		private UIScreen _pveScreen;
		[SerializeField]
		private UIControl _menu;
		[SerializeField]
		private List<UIMainMissionTypePin> _missionTypeList;
		[SerializeField]
		private UIUpgrades _uiUpdateWindow;

		private TaskType _nowType;
		private WeaponData _selectWeapon;

		public TaskType Nowtype
		{
			get
			{
				return this._nowType;
			}
			set
			{
				// Setting the same type again skips the refresh.
				if (this._nowType == value)
				{
					return;
				}
				this._nowType = value;
				this.UpdateUI();
			}
		}

		private void OnEnable()
		{
			if (App.IsVaild && App.User != null)
			{
				App.User.EnergyChanged += OnEnergyChanged;
			}
            UpdateUI();
		}
		protected override void OnDisable()
		{
			base.OnDisable();
			if (App.IsVaild && App.User != null)
			{
				App.User.EnergyChanged -= OnEnergyChanged;
			}
		}

        public void ButtonValueChanged(UIMainMissionTypePin pin)
        {
            // Locked pins are ignored; for an unlocked one the screen is shown before the
            // selection is updated.
            if (!pin.Locked)
            {
                OnButtonClick(pin.NowType);
                Nowtype = pin.NowType;
            }
        }
        private void OnButtonClick(TaskType missionType)
        {
            switch (missionType)
            {
                case TaskType.ChapterLevel:
                    {
                        this._menu.ShowScreen(App.MenusScreen.Task);
                        break;
                    }
                case TaskType.Tournament:
                    {
                        this._menu.ShowScreen(App.MenusScreen.TournamentMenu);
                        break;
                    }
                case TaskType.PvP:
                    {
                        this._menu.ShowScreen(this._pvpScreen);
                        break;
                    }
                case TaskType.PvE:
                    {
                        this._menu.ShowScreen(this._pveScreen);
                        break;
                    }
            }
        }

		private void UpdateUI()
		{
			if (this._missionTypeList != null && this._missionTypeList.Count > 0)
			{
				for (int i = 0; i < this._missionTypeList.Count; i++)
				{
					if (this._missionTypeList[i] != null)
					{
						this._missionTypeList[i].SetSelect(this._nowType);
						// Each pin gets its own Locked value back, so this refresh never changes
						// the lock state.
						this._missionTypeList [i].SetValue (App.User.Energy, App.User.MaxEnergy, App.User.Regions.Selected.Title, _missionTypeList [i].Locked);
					}
				}
			}
		}

		private void OnEnergyChanged(int oldEnergy, int newEnergy)
		{
			this.UpdateUI();
		}

		public void ShowUpdateUI()
		{
			// Falls back to the user's first weapon when none is selected; if neither tests true,
			// nothing opens.
			this._selectWeapon = (App.User.SelectedWeapon ?? App.User.FirstWeapon);
			if (this._selectWeapon)
			{
				this._uiUpdateWindow.SelectWeapon = this._selectWeapon;
				this._menu.ShowScreen(App.MenusScreen.MissionUpgrade);
			}
		}
	}
}
