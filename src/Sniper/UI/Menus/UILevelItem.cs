/*
 * Fills the mission detail panel for one level: its title, brief, type or run number, energy cost,
 * soft-currency and XP rewards, and completed mark. It also enables or disables the previous and
 * next mission buttons according to the level's place among the selected region's unlocked and
 * completed levels. Nothing is shown unless the level is non-null and the selected region is
 * unlocked. A separate locked overlay, shown through IsLockedPng, swaps the normal panel out and
 * picks its text depending on whether the selected region is the last one.
 */
using System;
using System.Linq;
using TelneDor.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus
{
    public class UILevelItem : MonoBehaviour 
    {
        [SerializeField]
        Text                _missionTitleLabel;
        [SerializeField]
        Text                _missionDescriptionLabel;
        [SerializeField]
        Text                _missionTypeLabelNumbers;
        [SerializeField]
        string              _missionTypeNumberText;
        [SerializeField]
        string              _missionRepetitionLabelNumberText;
        [SerializeField]
        GameObject          _missionCompletedObject;
        [SerializeField]
        Text                _missionEnergyCostLabel;
        [SerializeField]
        Text                _softCurrencyRewardLabel;
        [SerializeField]
        string              _xpRewardText;
        [SerializeField]
        Text                _xpRewardLabel;
        [SerializeField]
        GameObject          _softCurrencyRewardContainer;
        [SerializeField]
        GameObject          _xpRewardContainer;
        [SerializeField]
        GameObject          _lockedPng;
        [SerializeField]
        GameObject          _normalPanel;
        [SerializeField]
        Button              _leftMissionBtn;
        [SerializeField]
        Button              _rightMissionBtn;

        private LevelData.Type _NowType;

        private bool _missionNext = true;
        private bool _missionPreview = true;
        private bool _canDragMission = true;

        /// <summary>
        /// The bool tells the receiver whether the change is to the left (previous) mission.
        /// </summary>
        public delegate void LevelChangeCallBack(bool _isLeft);
        public LevelChangeCallBack _levelChangeCallBack;

        public bool IsLockedPng
        {
            get
            {
                return _lockedPng.activeSelf;
            }
            // The overlay and the normal panel are mutually exclusive: showing one always hides
            // the other.
            set
            {                
                Utils.SetActiveFast(_lockedPng, value);
                // When the selected region is the last in the list the overlay reads as coming
                // soon; otherwise it reads as mission locked.
                _lockedPng.GetComponentInChildren<Text>().text = App.User.Regions.Selected == App.User.Regions.Last() ? Localization.Get("ComingSoon") : Localization.Get("MissionLocked");
                Utils.SetActiveFast(_normalPanel, !value);
                _canDragMission = value;
            }
        }

        public void UpdateUI(LevelData selectedLevel)
        {
            if (selectedLevel == null)
            {
                return;
            }

            // if not unlocked do nothing
            if (!App.User.Regions.Selected.IsUnlocked)
            {
                return;
            }            

            _NowType = selectedLevel.LevelType;

            // Navigation works over unlocked and completed levels only. If the level is not in
            // this list, IndexOf gives -1: with 3 levels, -1 < 2 enables next while -1 > 0 keeps
            // previous off.
            var list = App.User.Regions.SelectedLevelList.UnlockedAndCompleted.ToList();
            var levelIndex = list.IndexOf(selectedLevel);

            // Next needs a later entry, e.g. index 1 of 3 levels passes (1 < 2) while index 2 does
            // not; repetition levels never get either button.
            _missionNext = (levelIndex < list.Count - 1) && CanShowDropBtn(selectedLevel);
            _missionPreview = (levelIndex > 0) && CanShowDropBtn(selectedLevel);

            _leftMissionBtn.interactable = _missionPreview;
            _rightMissionBtn.interactable = _missionNext;

            // Repeatable-style levels show the map title and the upcoming run number, e.g. 2 wins
            // shows run 3.
            if (selectedLevel.IsRepetition || selectedLevel.IsDaily || selectedLevel.IsTimeEvent || selectedLevel.IsTournament)
            { 
                _missionTypeLabelNumbers.text = string.Format(Localization.Get(_missionRepetitionLabelNumberText), selectedLevel.MapTitle, (selectedLevel.NumberOfWins + 1));
            }
            else
            {
                // Regular levels show a 1-based position out of the region's level count, e.g.
                // Number 0 in a list of 5 formats as 1 and 5.
                _missionTypeLabelNumbers.text = string.Format(Localization.Get(_missionTypeNumberText), (selectedLevel.Number + 1), App.User.Regions.SelectedLevelList.Count);
            }

            _missionTitleLabel.text = selectedLevel.Title;
            _missionDescriptionLabel.text = selectedLevel.BriefMenus;
            _missionEnergyCostLabel.text = string.Format("{0}", selectedLevel.EnergyCost);
            // With a multiplier above 1 the label shows the base amount plus the bonus, e.g. base
            // 50 with multiplier 3 shows 50 + 100, the bonus being (3 − 1) × 50.
            if (App.SoftCurrencyRewardsMultipler == 1f)
            {
                _softCurrencyRewardLabel.text = selectedLevel.MissionReward.SoftCurrency.FormattedString();
            }
            else
            {
                _softCurrencyRewardLabel.text = selectedLevel.MissionReward.SoftCurrency.FormattedString() + " + " + ((App.SoftCurrencyRewardsMultipler - 1L) * selectedLevel.MissionReward.SoftCurrency).FormattedString();
            }
            // Reward containers are hidden when their amount is zero, so empty rewards take no
            // space.
            _softCurrencyRewardContainer.SetActive(selectedLevel.MissionReward.SoftCurrency > 0);
            _xpRewardLabel.text = string.Format(Localization.Get(_xpRewardText), selectedLevel.MissionReward.XP);
            _xpRewardContainer.SetActive(selectedLevel.MissionReward.XP > 0);

            _missionCompletedObject.SetActive(selectedLevel.IsCompleted);
            // The item activates itself only after all labels are filled in.
            Utils.SetActiveFast(gameObject, true);
        }

        /// <summary>
        /// Only null and repetition levels block the navigation buttons; any other level allows
        /// them.
        /// </summary>
        bool CanShowDropBtn(LevelData selectedLevel)
        {
            if (selectedLevel == null)
                return false;
            if (selectedLevel.IsRepetition)
                return false;

            return true;
        }
    }
}//namespace
