/*
 * Offers extra wheel spins for purchase, filling its labels from the wheel manager on every
 * enable. Buying calls the manager's BuySpin and then dismisses the popup.
 */
using TelneDor.Core;
using TelneDor.Menu;
using TelneDor.Services.Wheel;
using Sniper.Services.Wheel;
using Sniper.UI.Menus.Wheel;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus.Wheel
{
    public class UINoMoreSpinsPopup : UIPopupWindow
    {
        [SerializeField] Text _costNum;
        [SerializeField] Text _buyTimes;

        private void OnEnable() 
        {
            _costNum.text = Singleton<WheelManager>.Get().ExtraSpinCost.ToString();
            // A quantity of 3 gives "BUY NOW 3 EXTRA SPINS".
            _buyTimes.text = "BUY NOW " +  Singleton<WheelManager>.Get().ExtraSpinQuantity.ToString() + " EXTRA SPINS";
        }

        public void BuySpins()
        {
            // The popup closes after this call, whatever BuySpin does.
            Singleton<WheelManager>.Get().BuySpin();

            ClosePopUp();
        }

        public void ClosePopUp()
        {
            Dismiss();
        }
    }
}
