/*
 * One stat row for a single parameter type. SetParams stores current, upgrade and maxed param
 * sets, then redraws. The main label shows the current value through the localized format
 * _parameterText. The secondary label first shows the maxed value when one is given. An upgrade
 * value then overwrites it when different, or hides the label when equal.
 */
namespace Sniper.UI.Menus.Weapon
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    
    public class UIWeaponInfoParam : MonoBehaviour
    {
        private float _parameterProgress;
        [SerializeField]  private float _upgradeParamProgress;
		[SerializeField]  private float _maxedParamProgress;

        [SerializeField]  private WeaponDatas.Param _paramType;
        [SerializeField]  private string _parameterText;
		[SerializeField]  private string _parameterMaxedText;
		[SerializeField]  private string _parameterUpdateText;

        [SerializeField]  private float _progressMinValue;
        [SerializeField]  private float _progressMaxValue;
		[SerializeField]  private AnimationCurve _progressCurve;
        [SerializeField]  private Text _paramsName;
        [SerializeField]  private Text _parameterLabel;
		[SerializeField]  private Text _upgradeParamLabel;

        private WeaponDatas.IParams _currentParams;
		private WeaponDatas.IParams _upgradeParams;
		private WeaponDatas.IParams _maxedParams;	
        

        public WeaponDatas.Param ParamType
        {
            get { return _paramType; }
        }

        private void UpdateUISlider()
        {
			// Emptied first so a value from an earlier call never lingers.
			_upgradeParamLabel.text = string.Empty;

            // Without current params the main label keeps its old text and the secondary label
            // stays empty.
            if (_currentParams == null)
            {
                return;
            }

            object currentValueObj = _currentParams.GetParamValue(_paramType);
            
            // Null when the value is not IComparable; the equality checks below are then skipped
            // and the values count as different.
            IComparable currentComparable = currentValueObj as IComparable;

            _parameterLabel.text = string.Format(Localization.Get(_parameterText), currentValueObj);
            float currentValue = Convert.ToSingle(currentValueObj);

			// With a maxed set, the secondary label shows the maxed value and is made visible.
			if (_maxedParams != null)
			{
				object maxedValueObj = _maxedParams.GetParamValue(_paramType);
                      
				string maxedText = string.Format(Localization.Get(_parameterText), maxedValueObj);
				_upgradeParamLabel.text = maxedText;
				_upgradeParamLabel.gameObject.SetActive(true);
				IComparable maxedComparable = maxedValueObj as IComparable;                        
				if(((currentComparable != null) && (maxedComparable != null)) && (currentComparable.CompareTo(maxedComparable) == 0))
				{
					SetNoMaxed();
				}
				else
				{
					float tmpParameterProgress = Convert.ToSingle(maxedValueObj);
				}
                
			}

            // Without an upgrade set, the maxed display, if any, is the final state.
            if (_upgradeParams == null)
            {
                return;
            }
            
            object upgradeValueObj = _upgradeParams.GetParamValue(_paramType);
            IComparable upgradeComparable = upgradeValueObj as IComparable;
			// Example: current 40 and upgrade 40 hide the secondary label; an upgrade of 45 shows
			// 45 in the same format.
			if(((currentComparable != null) && (upgradeComparable != null)) &&(currentComparable.CompareTo(upgradeComparable) == 0))
			{
				SetNoUpgrade();
			}
			else
			{
			    _upgradeParamLabel.text = string.Format(Localization.Get(_parameterText), upgradeValueObj);
				_upgradeParamLabel.gameObject.SetActive(true);               
			}
        }

        private void SetNoUpgrade()
        {
			_upgradeParamLabel.gameObject.SetActive(false);
        }

		private void SetNoMaxed()
		{
		}
		
        /// <summary>
        /// All three sets are replaced on every call; a null clears that part of the display.
        /// </summary>
        public void SetParams(WeaponDatas.IParams current, WeaponDatas.IParams upgrade, WeaponDatas.IParams maxed)
        {
            _currentParams = current;
            _upgradeParams = upgrade;
            _maxedParams = maxed;
            UpdateUISlider();
        }
                
        public void SetParamsColor(Color color)
        {
            // Only the name label is tinted, and only when it is assigned.
            if (_paramsName)
            {
                _paramsName.color = color;
            }
        }

    }
}
