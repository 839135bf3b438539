/*
 * Shows a weapon's stats in UIWeaponInfo, which fills each UIWeaponInfoParam row. Each row gets
 * the weapon's current params plus the selected part's upgrade params. When ShowMaxUpgrades is on
 * and there is no part upgrade, rows get the fully upgraded params instead. Each setter stores a
 * value and calls UpdateUI only when it changes, and the weapon follows the user's selected-weapon
 * event. The mission recommendation block appears only on the upgrade screen and only for Normal
 * or Special levels.
 */
namespace Sniper.UI.Menus.Weapon
{

    using System;

    using UnityEngine;
    using UnityEngine.UI;
    using TelneDor.Core;
    using TelneDor.Menu;
    using TelneDor.Util;

    /// <summary>
    /// Base for widgets that report a WeaponParamStatus; UIWeaponInfoComparer derives from it.
    /// </summary>
    public abstract class UIAbstractWeaponComparer : MonoBehaviour
    {

        public abstract WeaponParamStatus Status { get; }
    }


    public class UIWeaponInfo : UIWindow
    {

        [SerializeField]  UIControl _menu;
        [SerializeField]  UIScreen _updateScreen;
        [SerializeField]  Text	_weaponNameLabel;
        [SerializeField]  GameObject _info;               
        [SerializeField]  UIWeaponInfoParam[] _weaponParams;
        [SerializeField]  UIWeaponInfoRecommended _recommend;
        [SerializeField]  Text _infoTitle;
        [SerializeField]  String _maxKey;
        [SerializeField]  String _upgradeKey;
        
		

        private WeaponDatas.WeaponData _selectedWeapon;
        private string _selectedUpgradePartName;
        private bool _showMissionRecommended;
        private bool _showMaxUpgrades;

        /// <summary>
        /// Reads and writes the app-wide RecommendSliderType flag, so the value is shared beyond
        /// this panel; a change refreshes only this panel.
        /// </summary>
        public bool NowType
        {
            get { return App.Instance.RecommendSliderType; }
            set
            {
                if (App.Instance.RecommendSliderType == value) {
                    return;
                }
                App.Instance.RecommendSliderType = value;
                UpdateUI();
            }
        }

        /// <summary>
        /// When the serialized array is null or empty, the child UIWeaponInfoParam components are
        /// used instead and cached.
        /// </summary>
        public UIWeaponInfoParam[] WeaponParams
        {
            get
            {
                if ((_weaponParams == null) || (_weaponParams.Length <= 0))
                {
                    _weaponParams = transform.GetComponentsInChildren<UIWeaponInfoParam>();
                }
                return _weaponParams;
            }
        }

		

        public WeaponDatas.WeaponData SelectedWeapon
        {
            get { return _selectedWeapon; }
            set
            {
                if (_selectedWeapon == value) {
                    return;
                }
                _selectedWeapon = value;
                UpdateUI();
            }
        }

        public string SelectedUpgradePartName
        {
            get { return _selectedUpgradePartName; }
            set
            {
                if (_selectedUpgradePartName == value) {
                    return;
                }
                _selectedUpgradePartName = value;
                UpdateUI();
            }
        }

        public bool ShowMissionRecommended
        {
            get { return _showMissionRecommended; }
            set
            {
                if (_showMissionRecommended == value) {
                    return;
                }
                _showMissionRecommended = value;
                UpdateUI();
            }
        }

        public bool ShowMaxUpgrades
        {
            get { return _showMaxUpgrades; }
            set
            {
                if (_showMaxUpgrades == value) {
                    return;
                }
                _showMaxUpgrades = value;
                UpdateUI();
            }
        }

        public void SetParamsColor(WeaponDatas.Param paramType, Color color)
        {
            // Searches the children on every call instead of using WeaponParams; every row whose
            // type matches is recolored.
            var paramRows = transform.GetComponentsInChildren<UIWeaponInfoParam>();

            for (int i = 0; i < paramRows.Length; i++)
            {
                if (paramRows[i].ParamType.Equals(paramType))
                {
                    paramRows[i].SetParamsColor(color);
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
            App.User.Inventory.ItemUpgradeChanged += OnItemUpgradeChanged;
            App.User.SelectedWeaponChanged += SelectedWeaponChanged;
        }

        private void OnEnable()
        {
            // The user's selected weapon is adopted only when none was assigned, so a weapon set
            // by UIUpgrades before enabling is kept.
            if (_selectedWeapon == null)
            {
                _selectedWeapon = App.User.SelectedWeapon;
            }
            UpdateUI();
        }

        private void OnDestroy()
        {
            if (!Singleton<App>.IsVaild)
                return;
            App.User.SelectedWeaponChanged -= SelectedWeaponChanged;
            App.User.Inventory.ItemUpgradeChanged -= OnItemUpgradeChanged;
        }

        private void SelectedWeaponChanged(WeaponDatas.WeaponData oldWeapon, WeaponDatas.WeaponData newWeapon)
        {
            // This replaces any weapon assigned through SelectedWeapon.
            _selectedWeapon = newWeapon;
            UpdateUI();
        }

        private void OnItemUpgradeChanged(ItemData item, string name, int oldValue, int newValue)
        {
            if (item == _selectedWeapon)
            {
                UpdateUI();
            }
        }
		
        private void UpdateUI()
        {
            // With no weapon, both the stats and the recommendation block are hidden.
            if (_selectedWeapon == null)
            {
                _info.SetActive(false);
				_recommend.gameObject.SetActive(false);
                return;
			}
            
			// The recommendation block shows only when asked for, on the upgrade screen, and only
			// for Level or Special missions.
			if(_showMissionRecommended && _menu.CurrentScreen == _updateScreen && CanShowDifference ())
			{
				_recommend.SelectedUpgreadePartName = _selectedUpgradePartName;
				Utils.SetActiveFast(_recommend.gameObject, true);
			}
			else
			{
				Utils.SetActiveFast(_recommend.gameObject, false);
			}
            
            _weaponNameLabel.text = _selectedWeapon.Title;
            WeaponDatas.IParams currentParams = _selectedWeapon.UpgradeParams;
            WeaponDatas.IParams upgradeParams = null;            
            
            // A null or empty part name means there is no upgrade comparison.
            if(!string.IsNullOrEmpty(_selectedUpgradePartName))
            {
                upgradeParams = _selectedWeapon.GetUpgradeParamsForPart(_selectedUpgradePartName);
            }
            WeaponDatas.IParams maxedParams = null;
            // Max values are used only when no part upgrade is previewed: with ShowMaxUpgrades on
            // and no part, rows get current and max values under the _maxKey title; otherwise the
            // title uses _upgradeKey.
            if (ShowMaxUpgrades && upgradeParams == null)
            {
                maxedParams = _selectedWeapon.MaxParams;
                _infoTitle.text = Localization.Get(_maxKey, true);
            }else
            {
                _infoTitle.text = Localization.Get(_upgradeKey, true);
            }
            for (int i = 0; i < WeaponParams.Length; i++)
            {                
                if (upgradeParams == null)
                {
                    // Rows without an upgrade comparison are reset to white, undoing earlier
                    // SetParamsColor highlights; rows with one keep their color.
                    WeaponParams[i].SetParamsColor(Color.white);
                    WeaponParams[i].SetParams(currentParams, null, maxedParams);
                }
                else
                {
                    WeaponParams[i].SetParams(currentParams, upgradeParams, null);
                }
            }
            _info.SetActive(true);
        }
		
		private bool CanShowDifference()
		{
			// Returns false when no level is selected or when its type is neither Normal nor
			// Special.
			LevelData selectedLevel = App.SelectedLevel;
            if(selectedLevel == null)
            {
                return false;
            }
            if((selectedLevel.LevelType != LevelData.Type.Normal) && (selectedLevel.LevelType != LevelData.Type.Special))
			{
				return false;
			}
			return true;
		}
    }
}
