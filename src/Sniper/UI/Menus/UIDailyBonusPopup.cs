/*
 * Shows the daily bonus week and hands out the current day's prize. On enable it derives each
 * card's state from the bonus service's current day and fills cards past the bonus sequence with
 * the weapon prize or the last bonus. Collecting runs from the collect button and from every
 * dismissal, through the WillDismiss handler added in OnEnable and removed in OnDisable. A
 * collected weapon opens the thanks screen, and coins open the gift confirmation popup.
 */
using System;
using TelneDor.Menu;
using UnityEngine;

namespace Sniper.UI.Menus
{
    public class UIDailyBonusPopup : UIPopupWindow
    {
        [SerializeField] private UIDailyBonusCard[] _dailyBonusCards;
        [SerializeField] private UIBuyWeaponThanks _buyWeaponThanks;
        [SerializeField] private UIGiftConfirmationPopup _giftConfigPopup;

        /// <summary>
        /// True only once neither this popup nor the gift confirmation popup it opens is active, so
        /// a caller that waits on it also waits through the reward screen.
        /// </summary>
        public bool Dismissed
        {
            get { return gameObject.activeInHierarchy == false && _giftConfigPopup.gameObject.activeInHierarchy == false;}
        }

        void OnEnable()
        {
            WillDismiss += CollectDismissing;

            for (int i = 0; i < _dailyBonusCards.Length; i++)
            {
                // По умолчанию просто открытое окно, будем получать позже 
                UIDailyBonusCard.CardState cardState = UIDailyBonusCard.CardState.Later;

                // Уже получено
                if (i < App.DailyBonus.CurrentDay)
                {
                    cardState = UIDailyBonusCard.CardState.Collected;
                }
                else if (i == App.DailyBonus.CurrentDay)
                {
                    // Можно получить сейчас
                    cardState = UIDailyBonusCard.CardState.Collect;
                }
                else if (i == App.DailyBonus.CurrentDay + 1 && App.DailyBonus.CanGetPrize)
                {
                    cardState = UIDailyBonusCard.CardState.Next;
                }
                // Cards are labelled from day 1. Any card beyond the bonus sequence counts as the
                // final card and gets isLastBonus true, so a weapon prize can show there.
                if (i < App.DailyBonus.CurrentBonusSequence.Length)
                {
                    _dailyBonusCards[i].SetInfo(i + 1, App.DailyBonus.CurrentBonusSequence[i].PrizeType,
                        App.DailyBonus.CurrentBonusSequence[i].PrizeValue, cardState);
                }
                // Если последняя карточка
                else
                {
                    WeaponDatas.WeaponData weaponData = App.DailyBonus.CurrentWeaponPrize;

                    if (weaponData != null)
                    {
                        _dailyBonusCards[i].SetInfo(i + 1, DailyBonus.PrizeType.Weapon, 1, cardState, weaponData, true);
                    }
                    else
                    {
                        _dailyBonusCards[i].SetInfo(i + 1, App.DailyBonus.LastBonus.PrizeType,
                            App.DailyBonus.LastBonus.PrizeValue, cardState, null, true);
                    }
                }
            }
        }

        protected override void OnDisable()
        {
            WillDismiss -= CollectDismissing;
        }

        public void OnCollect()
        {
            Collect();
            Dismiss();
        }

        /// <summary>
        /// Забираем текущую награду
        /// </summary>
        void Collect()
        {
            // A null prize opens no screen. A Weapon prize opens the thanks screen with the
            // weapon's title and an empty third argument.
            DailyBonus.Prize prize = App.DailyBonus.CollectBonus();
            if (prize != null && prize.PrizeType == DailyBonus.PrizeType.Weapon)
            {
                _buyWeaponThanks.Show(prize.WeaponPrize, prize.WeaponPrize.Title, String.Empty);
            }

            if (prize != null)
            {
                if (prize.PrizeType == DailyBonus.PrizeType.Soft || prize.PrizeType == DailyBonus.PrizeType.Hard)
                {
                    ShowCollect(prize);
                }
            }
        }

        private void ShowCollect(DailyBonus.Prize prize)
        {
            // A fresh reward info starts empty, so only the currency that matches the prize type
            // receives the prize value.
            RewardsData.Info rewardInfo = new RewardsData.Info();
            switch(prize.PrizeType)
            {
                case DailyBonus.PrizeType.Soft:
                    rewardInfo.SoftCurrency += prize.PrizeValue;
                    break;
                case DailyBonus.PrizeType.Hard:
                    rewardInfo.HardCurrency += prize.PrizeValue;
                    break;
            }
            _giftConfigPopup.Show(rewardInfo);
        }

        private void CollectDismissing(UIWindow window)
        {
            Collect();
        }
    }
}
