/*
 * Gives a chance that a reload finishes instantly in tournament levels. On the player's
 * StartReloading event, a roll may set MustInstaReload and show feedback; the EndReloading event
 * clears the flag again. The flag and InstaReloadTime are exposed through public getters. The
 * coroutine attaches both handlers after one frame, and finalize removes them.
 */
using App.Data;
using System.Collections;
using UnityEngine;

namespace Player.Mod
{
    [CreateAssetMenuAttribute(menuName = "FUG/Mod/ModData/Upgradable/Instant Reload")]
    public class InstantReloadMod : UpgradableModData
    {
        /// <summary>
        /// Inspector-limited to the range 0.1–0.5; InstaReloadTime returns it unchanged.
        /// </summary>
        [Range(0.1f, 0.5f)]
        [SerializeField]
        [Header("Instant Reload Config")]
        private float _instaReloadTime;

        private float _successRate;
        private float _successRateMax;

        private bool _hasInitialized;
        private bool _mustInstaReload;

        public bool MustInstaReload
        {
            get { return _mustInstaReload; }
        }

        public float InstaReloadTime
        {
            get { return _instaReloadTime; }
        }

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
            return string.Format(Description, _successRate * 100);
        }

        public override string GetModMaxDescription()
        {
            return string.Format(Description, _successRateMax * 100);
        }

        protected override void CalcSpecificModStat(int modLevel)
        {
            //Prob when reach max lvl = 99.99%
            float[] SIAwareness = new[] { 0.2737f, 0.0263f };
            // Rounded to two decimals. For example, 0.4567 becomes 45.67, rounds to 46 and is
            // stored as 0.46.
            _successRate = Mathf.Round(CalcStat(modLevel, SIAwareness) * 100) * 0.01f;
            _successRateMax = Mathf.Round(CalcStat(MaxLevel, SIAwareness) * 100) * 0.01f;
        }

        protected override void FinalizeInAppAction()
        {

        }

        protected override void FinalizeInLevelAction()
        {
            if (_hasInitialized)
            {
                // Both handlers are removed together, matching how they were added.
                LevelController.Instance.Player.StartReloading -= RollReloadChance;
                LevelController.Instance.Player.EndReloading -= ResetReloadChance;
            }
        }

        protected override IEnumerator ModInAppAction()
        {
            yield return null;
        }

        protected override IEnumerator ModInLevelAction()
        {
            _hasInitialized = false;
            yield return null;

            // Listeners are attached only in tournament levels while the mod is still executing;
            // otherwise the mod stays idle.
            if (LevelController.Data.IsTournament && IsExcutingInLevel)
            {
                // Add listener
                _mustInstaReload = false;
                LevelController.Instance.Player.StartReloading += RollReloadChance;
                LevelController.Instance.Player.EndReloading += ResetReloadChance;
            }

            // Set after the branch whether or not listeners were added, so finalize always tries
            // to unsubscribe. Removing a handler that was never added has no effect on a C# event.
            _hasInitialized = true;
        }

        /// <summary>
        /// Runs on EndReloading, so one successful roll covers only the current reload.
        /// </summary>
        private void ResetReloadChance()
        {
            _mustInstaReload = false;
        }

        private void RollReloadChance()
        {
            // Each reload start rolls once. A success raises the flag and shows feedback; a
            // failure leaves the flag as EndReloading last set it.
            if (Random.value <= _successRate)
            {
                _mustInstaReload = true;
                ShowGameUIFeedback(true);
            }
        }
    }
}
