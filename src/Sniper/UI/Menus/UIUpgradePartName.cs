/*
 * Drives one weapon-part entry in the upgrade menu: it shows the part's upgrade level as stars and
 * rates whether the part's next upgrade would meet the selected level's weapon requirements.
 * ShowLevel reads the part's upgrade count from the UIUpgrades page and lights stars, optionally
 * with a scale tween. ShowColor restyles the label and icon from the toggle state, then recomputes
 * Status. It passes the result through the shared _status field to ShowBgColor, which shows one of
 * three background objects. Status compares the weapon's current parameters with those returned
 * for this part and checks each changed one against the level's requirements.
 */
using System.Collections.Generic;
using Sniper.UI.Menus.Weapon;
using UnityEngine;
using Sniper.UI;
using System;
using UnityEngine.UI;
using DG.Tweening;
namespace Sniper.UI.Menus
{
    public class UIUpgradePartName : UIToggleMove
    {
        [SerializeField]
        UIUpgrades _updatePage;
        [SerializeField]
        UIScrollToMiddle _middleScroll;
        [SerializeField]
        private int num;
        /// <summary>
        /// Key used to look up this part's count in SelectWeapon.Upgrades and to fetch its upgrade
        /// parameters; the value "Silencer" also switches the star display.
        /// </summary>
        [SerializeField]
        private string _partName;

        [SerializeField]
        GameObject _IconOn;
        [SerializeField]
        private GameObject _recommended;

        [SerializeField]
        private GameObject _orderReady;


        [SerializeField]
        private GameObject _requireObject;


        [SerializeField]
        private GameObject _recommendObject;

        [SerializeField]
        private GameObject _successObject;

        [SerializeField]
        private Text _nameLabel;

        [SerializeField]
        private string _maxLevelText;

        /// <summary>
        /// Each child of this transform is one star, and child order sets which stars light first.
        /// </summary>
        [SerializeField]
        private Transform _starGroup;

        [SerializeField]
        private Color _nameColor;

        private Color _levelLabelColor;

        /// <summary>
        /// Written only by ShowColor and read by ShowBgColor, so calling ShowBgColor alone reflects
        /// the last status ShowColor computed.
        /// </summary>
        private WeaponParamStatus _status;

        private void OnEnable()
        {
            // Components are cached on each enable, then the stars are refreshed without
            // animation.
            _toggle = GetComponent<Toggle>();

            m_ThisRt = GetComponent<RectTransform>();
            UpdateUI();
        }

        /// <summary>
        /// Passes this entry's serialized index to the scroll view's Click, regardless of the
        /// toggle state.
        /// </summary>
        public void test()
        {
            _middleScroll.Click(num);
        }

        public void ShowBgColor()
        {

            // Because _status holds a single value, at most one of these three objects is active,
            // and Ok hides all of them.
            _requireObject.SetActive(_status == WeaponParamStatus.Required);
            _recommendObject.SetActive(_status == WeaponParamStatus.Recommended);
            _successObject.SetActive(_status == WeaponParamStatus.Success);
        }


        public string PartName
        {
            get { return _partName; }
        }

        public GameObject Recommended
        {
            get { return _recommended; }
        }

        public GameObject OrderReady
        {
            get { return _orderReady; }
        }

        /// <summary>
        /// Reads through the Toggle property, so it works even before OnEnable has cached the
        /// component.
        /// </summary>
        public bool Value
        {
            get
            {
                return Toggle.isOn;
            }
        }

        public Toggle Toggle
        {
            get
            {
                // Lazily fetches the component when OnEnable has not run yet.
                if (_toggle == null)
                {
                    _toggle = GetComponent<Toggle>();
                }
                return _toggle;
            }
        }

        private void UpdateUI()
        {
            ShowLevel();
        }


        public void ShowColor()
        {
            // Selected entries use white text; unselected ones fall back to the serialized
            // _nameColor.
            _nameLabel.color = Toggle.isOn ? Color.white : _nameColor;
            _IconOn.SetActive(Toggle.isOn);
            _status = Status;
            ShowBgColor();
        }


        /// <summary>
        /// If the level's requirement is met for every changed parameter, the result is Success, or
        /// Ok when all of them also pass the score check. If any requirement fails, it is Required
        /// when App.User.IsUpgradeRequired is set, otherwise Recommended.
        /// </summary>
        private WeaponParamStatus Status
        {
            get
            {
                LevelData level = App.SelectedLevel;
                // Missing levels and levels that are neither Normal nor Special never get a
                // highlight.
                if (!CanShowDifference())
                {
                    return WeaponParamStatus.Ok;
                }

                bool hasUpgradeMaterial = App.User.IsUpgradeRequired;
                WeaponDatas.IParams upgradeParams = null;
                WeaponDatas.IParams requireParams = level.WeaponRequirements;
                WeaponDatas.IParams currentParams = _updatePage.SelectWeapon.UpgradeParams;
                upgradeParams = _updatePage.SelectWeapon.GetUpgradeParamsForPart(_partName, 1);
                // Only the parameters in this difference's DifferenceParam list are checked below.
                var difference = currentParams.DifferenceTo(upgradeParams);

                // An upgrade that changes nothing needs no highlight.
                if (difference.DifferenceParam().Count == 0)
                {
                    return WeaponParamStatus.Ok;
                }
                var allEnoughStatus = false;
                if (CurrentDifferenceLevelNeed(difference, currentParams, requireParams, ref allEnoughStatus))
                {
                    if (allEnoughStatus)
                    {
                        return WeaponParamStatus.Ok;
                    }
                    else
                    {
                        return WeaponParamStatus.Success;
                    }
                }
                else if (hasUpgradeMaterial)
                {
                    return WeaponParamStatus.Required;
                }
                else
                {
                    return WeaponParamStatus.Recommended;
                }

            }
        }
        /// <summary>
        /// Returns false on the first changed parameter that fails the requirement, and allEnough is
        /// then left untouched. With no changed parameters, count 0 equals Count 0, so allEnough
        /// becomes true.
        /// </summary>
        private bool CurrentDifferenceLevelNeed(WeaponDatas.IParams difference, WeaponDatas.IParams currentParams, WeaponDatas.IParams requireParams, ref bool allEnough)
        {
            bool result = true;
            var count = 0;
            foreach (WeaponDatas.Param param in difference.DifferenceParam())
            {
                IComparable currentParam = currentParams.GetParamValue(param) as IComparable;
                IComparable requireParam = requireParams.GetParamValue(param) as IComparable;
                if (ParamsIsEnough(param, currentParam, requireParam))
                {
                    // For parameters where lower is better, the inverse is used. For example, a
                    // requirement of 20 gives 0.05, which counts toward allEnough, while 5 gives
                    // 0.2, which does not.
                    float score = WeaponDatas.WeaponData.ParamLessIsBetter(param) ? (1 / System.Convert.ToSingle(requireParam)) : System.Convert.ToSingle(requireParam);
                    // Only scores below 0.1 are counted; for a plain parameter, a requirement of
                    // 0.05 counts and 0.5 does not.
                    if (score < 0.1f)
                    {
                        count++;
                    }
                    result = true;
                }
                else
                {
                    return false;
                }
            }
            // allEnough is set only when every changed parameter passed and scored under 0.1,
            // which makes the caller report Ok instead of Success.
            if (count == difference.DifferenceParam().Count)
            {
                allEnough = true;
            }
            return result;
        }

        bool ParamsIsEnough(WeaponDatas.Param param, IComparable current, IComparable recommended)
        {
            // The level requirement is passed as the third argument, so "recommended" here means
            // the required value.
            return WeaponDatas.WeaponData.ParamIsEnough(param, current, recommended);
        }

        public void ShowLevel(bool showAnimation = false)
        {
            // Skips the refresh while the page, its selected weapon or the upgrades table is
            // absent, leaving the stars as they were.
            if (_updatePage && _updatePage.SelectWeapon && _updatePage.SelectWeapon.Upgrades != null)
            {
                // The +1 turns the stored count into a star count. For example, count 2 gives
                // level 3, which lights stars 0 to 2, and count 0 lights one star.
                int level = _updatePage.SelectWeapon.Upgrades[_partName] + 1;
                ShowLevelStars(level, showAnimation);
            }
        }

        private bool CanShowDifference()
        {
            LevelData level = App.SelectedLevel;

            if (level == null)
            {
                return false;
            }
            if (level.LevelType != LevelData.Type.Normal && level.LevelType != LevelData.Type.Special)
            {
                return false;
            }
            return true;
        }

        private void ShowLevelStars(int level, bool animate)
        {
            // Without a star group assigned, ShowLevel changes nothing on screen.
            if (_starGroup)
            {
                int starIndex = 0;
                foreach (Transform star in _starGroup)
                {
                    // The Silencer shows all its children only once level is above 1, with no
                    // pop-in; other parts light one child per level.
                    if (_partName == "Silencer")
                    {
                        // level > 1 holds once the stored count is at least 1.
                        star.gameObject.SetActive(level > 1);
                    }
                    else
                    {
                        // keepsVisibility is true when a star's visibility is not changing, so only
                        // stars that appear or disappear are animated.
                        bool keepsVisibility = starIndex < level == star.gameObject.activeSelf;
                        star.gameObject.SetActive(starIndex < level);
                        if (!keepsVisibility && animate)
                        {
                            // Restarting from zero scale grows the star back to full size over 0.5
                            // seconds with an ease-out curve.
                            star.transform.localScale = Vector3.zero;
                            star.DOScale(1f, 0.5f).SetEase(Ease.OutQuad);
                        }
                        // The index only advances in this branch, since the Silencer branch
                        // ignores per-star positions.
                        starIndex++;
                    }
                }
            }
        }

    }
}
