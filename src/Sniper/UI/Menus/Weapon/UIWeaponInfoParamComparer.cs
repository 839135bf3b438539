/*
 * Shows how one weapon parameter, chosen by _paramType, compares with a recommended value, using a
 * localized label and one of three status icons. SetParams stores the parameter sets and calls
 * UpdateUI. UpdateUI hides the element when the recommended value is too small to show; otherwise
 * it fills the label and calls ShowSignalPicture. ShowSignalPicture reads Status to pick an icon
 * and then makes the element active. Status reads the current and recommended sets, so SetParams
 * must have supplied both before it is read.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

using Sniper.UI.Menus.Weapon;
using TelneDor.Util;

namespace Sniper.UI.Menus.Weapon
{
    public class UIWeaponInfoParamComparer : UIAbstractWeaponComparer
    {

        
        /// <summary>
        /// Every lookup in this class reads this one parameter from each set.
        /// </summary>
        [SerializeField] WeaponDatas.Param                          _paramType;
        [SerializeField] GameObject                                 _recommendedIcon        = null;             
        [SerializeField] GameObject                                 _requiredIcon           = null;            
        [SerializeField] GameObject                                 _OkIcon                 = null;            
        [SerializeField] Text                                       _parameterLabel         = null;              
        /// <summary>
        /// Localization key whose text is passed to string.Format with the recommended value as its
        /// only argument.
        /// </summary>
        [SerializeField] string                                     _parameterText;           
        [SerializeField] float                                      _progressMinValue       = 0f;               
        [SerializeField] float                                      _progressMaxValue;           
        [SerializeField] AnimationCurve                             _progressCurve          = null;     

        float 
            _parameterProgress,
            _recommendParamProgress;

        WeaponDatas.IParams 
            _currentParams          = null,
            _upgradedParams         = null,
            _recommendParams        = null,
            _maxParames             = null;

        bool _paramsRequired;

        public override WeaponParamStatus Status
        {
            get
            {
                var recommendParam  = _recommendParams.GetParamValue(_paramType) as IComparable;
                var currentParam    = _currentParams.GetParamValue(_paramType) as IComparable;
                IComparable upgradedParam = null;
                if (_upgradedParams != null) {
                    upgradedParam = _upgradedParams.GetParamValue(_paramType) as IComparable;
                }   

                // Order matters: a parameter that already meets the recommendation reports Ok even
                // when it is required, and the required flag is checked only after that.
                if (ParamsIsEnough(currentParam, recommendParam)) {
                    return WeaponParamStatus.Ok;
                } else if (_paramsRequired) {
                    return WeaponParamStatus.Required;
                } else if (upgradedParam != null && ParamsIsEnough(upgradedParam, recommendParam)) {
                    return WeaponParamStatus.Recommended;
                } else {
                    return WeaponParamStatus.Recommended;
                }

            }
        }

        public void SetParams(WeaponDatas.IParams current, WeaponDatas.IParams recommended, bool required, WeaponDatas.IParams upgrade = null)
        {
            _currentParams 	= current;
			_recommendParams = recommended;
            _paramsRequired = required;
            _upgradedParams = upgrade;
			UpdateUI();
        }

		private void UpdateUI()
		{
			// Does nothing until both sets are present, leaving the icons and active state as they
			// were.
			if (_currentParams == null || _recommendParams == null) return;
			var value = _recommendParams.GetParamValue(_paramType);
			// For parameters where less is better, the value is inverted before the threshold
			// test: 0.5 becomes 2 and is shown, while 20 becomes 0.05 and is hidden.
			var displayValue = WeaponDatas.WeaponData.ParamLessIsBetter(_paramType) ? (1f/Convert.ToSingle(value)) : Convert.ToSingle(value);
			if (displayValue > 0.1f)
			{
				if (_parameterLabel)
				{
					// The label is formatted with the raw recommended value, not the inverted
					// displayValue.
					_parameterLabel.text = string.Format(Localization.Get(_parameterText, true), _recommendParams.GetParamValue(_paramType));
				}
				ShowSignalPicture();
			}
			else
			{
				SetParaActive(false);
			}
		}

        private void ShowSignalPicture ()
        {
            // Icons are switched only when all three are assigned, but the element is activated
            // either way; the default case leaves the icons unchanged.
            if (this._OkIcon && this._requiredIcon && this._recommendedIcon) {                 switch (Status)
                {
                    case WeaponParamStatus.Ok:
                        this._OkIcon.SetActive(true);
                        this._requiredIcon.SetActive(false);
                        this._recommendedIcon.SetActive(false);
                        break;

                    case WeaponParamStatus.Recommended:
                        this._OkIcon.SetActive(false);
                        this._recommendedIcon.SetActive(true);
                        this._requiredIcon.SetActive(false);
                        break;

                    case WeaponParamStatus.Required:
                        this._OkIcon.SetActive(false);
                        this._recommendedIcon.SetActive(false);
                        this._requiredIcon.SetActive(true);
                        break;

                    default:
                        break;
                }
            }
            SetParaActive(true);
        }

        /// <summary>
        /// Whether a value is enough depends on _paramType, and WeaponData.ParamIsEnough decides
        /// it.
        /// </summary>
        bool ParamsIsEnough (IComparable current, IComparable recommended)
        {
            return WeaponDatas.WeaponData.ParamIsEnough (_paramType, current, recommended);
        }

        void SetParaActive (bool active)
        {
            // Skips the SetActiveFast call when the object is already in the requested state.
            if (this.gameObject.activeSelf != active) {
                Utils.SetActiveFast(this.gameObject, active);
            }
        }

    }
}
