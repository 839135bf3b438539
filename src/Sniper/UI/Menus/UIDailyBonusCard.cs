/*
 * Fills one day card of the daily bonus popup from the values passed to SetInfo, which the popup
 * calls for each card on enable. Each call sets the day label, the prize icon group, the amount
 * labels and the four state markers together, so it fully replaces what the card showed before.
 */
using TelneDor.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus
{
    public class UIDailyBonusCard : MonoBehaviour
    {
        public enum CardState
        {
            Collected,
            Collect,
            Next,
            Later
        }

        [SerializeField]
        private Text _dayLabel;
        [SerializeField]
        private GameObject _softPrize;
        [SerializeField]
        private GameObject _hardPrize;
        [SerializeField]
        private GameObject _weaponPrize;
        [SerializeField]
        private Text _softAmountLabel;
        [SerializeField]
        private Text _hardAmontLabel;
        [SerializeField]
        private Text _weaponNameLabel;

        [SerializeField]
        private GameObject _collect;
        [SerializeField]
        private GameObject _collected;
        [SerializeField]
        private GameObject _next;
        [SerializeField]
        private GameObject _later;
        [SerializeField]
        private string _dayFormatText;
   

        public void SetInfo(int day, DailyBonus.PrizeType prizeType, int prizeAmount, CardState state,
            WeaponDatas.WeaponData weapon = null, bool isLastBonus = false)
        {
            // The serialized text is a localization key whose result is used as a format string
            // for the day number; day 3, for example, fills the placeholder with 3.
            _dayLabel.text = string.Format(Localization.Get(_dayFormatText), day);

            Utils.SetActiveFast(_softPrize, prizeType == DailyBonus.PrizeType.Soft);
            Utils.SetActiveFast(_hardPrize, prizeType == DailyBonus.PrizeType.Hard);
            // Логика на выдачу оружия в конце недели
            Utils.SetActiveFast(_weaponPrize, prizeType == DailyBonus.PrizeType.Weapon && isLastBonus);
            if (weapon)
            {
                _weaponPrize.GetComponent<Image>().sprite = weapon.Icon;
            }

            // Both labels get the same value whatever the prize type; only the active group is
            // visible.
            _softAmountLabel.text = prizeAmount.ToString();
            _hardAmontLabel.text = prizeAmount.ToString();

            // Exactly one of the four state markers stays active after these calls.
            Utils.SetActiveFast(_collect, state == CardState.Collect);
            Utils.SetActiveFast(_collected, state == CardState.Collected);
            Utils.SetActiveFast(_next, state == CardState.Next);
            Utils.SetActiveFast(_later, state == CardState.Later);

            if(weapon != null)
            {
                _weaponNameLabel.text = weapon.Title;
            }
        }
    }
}
