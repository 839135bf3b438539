/*
 * Gives a chance to award soft currency on each headshot in tournament levels. After one frame the
 * in-level coroutine subscribes RollRewardChance to LevelController's HeadshotScored event.
 * FinalizeInLevelAction removes the handler only if that subscription happened.
 */
using App.Data;
using System.Collections;
using UnityEngine;

namespace Player.Mod
{
    [CreateAssetMenu(menuName = "FUG/Mod/ModData/Upgradable/Gold Headshot")]
    public class GoldHeadshotMod : UpgradableModData
    {
        private int _softCurAmount;
        private float _successRate;

        private int _softCurAmountMax;
        private float _successRateMax;
        /// <summary>
        /// True only once the handler is attached, so finalize leaves LevelController alone when
        /// the mod never started.
        /// </summary>
        private bool _hasInitialized;

        public override bool UseInAppAction
        {
            get { return false; }
        }

        public override bool UseInLevelAction
        {
            get { return true; }
        }

        public override string GetModDescription()
        {
            // {0} receives the rate as a percent (30) and {1} the currency amount.
            return string.Format(Description, _successRate * 100, _softCurAmount);
        }

        public override string GetModMaxDescription()
        {
            return string.Format(Description, _successRateMax * 100, _softCurAmountMax);
        }

        protected override void CalcSpecificModStat(int modLevel)
        {
            // The reward grows with mod level and with the PowerOf2 curve evaluated at the user's
            // top region number plus one. For example, level 3 gives 15 times that curve value.
            // The success rate is fixed at 30%.
            _softCurAmount = 5 * modLevel * CalcStat(App.User.Regions.Top.Number + 1, ModStatCurve.PowerOf2);
            _successRate = 0.30f;

            _softCurAmountMax = 5 * MaxLevel * CalcStat(App.User.Regions.Top.Number + 1, ModStatCurve.PowerOf2);
            _successRateMax = 0.30f;
        }

        protected override void FinalizeInAppAction()
        {

        }

        protected override void FinalizeInLevelAction()
        {
            if (_hasInitialized)
            {
                LevelController.Instance.HeadshotScored -= RollRewardChance;
            }
        }

        private void RollRewardChance()
        {
            if (Random.value <= _successRate)
            {
                // Currency is credited in any level state, but the UI feedback shows only while
                // sniping.
                App.User.SoftCurrency += _softCurAmount;

                if (LevelController.Instance.State == LevelController.LevelState.Sniping)
                {
                    ShowGameUIFeedback(true);
                }
            }
        }

        protected override IEnumerator ModInAppAction()
        {
            yield return null;
        }

        protected override IEnumerator ModInLevelAction()
        {
            _hasInitialized = false;
            // Cleared before the wait, so a finalize during that frame skips unsubscribing.
            yield return null;

            // Remove first cos we do not need to put this in every level
            if (!(LevelController.Data.IsTournament && IsExcutingInLevel))
                yield break;

            _hasInitialized = true;
            LevelController.Instance.HeadshotScored += RollRewardChance;
        }
    }
}
