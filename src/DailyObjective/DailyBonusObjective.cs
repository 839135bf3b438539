/*
 * Completes a fixed daily objective when the daily bonus is collected, by handling
 * App.DailyBonus's CollectedBonus event across the app session. StartAppAction subscribes once,
 * when the App singleton and its DailyBonus exist. FinalizeAppAction unsubscribes and clears
 * _initialzed. Each collection reports 1 through NotifyCompleted.
 */
using UnityEngine;

using TelneDor.Core;

namespace DailyObjective
{
    /// <summary>
    /// The Daily Bonus Objective
    /// </summary>
    [CreateAssetMenu(menuName = "FUG/Daily Objectives/Daily Bonus")]
    public class DailyBonusObjective : FixedDailyObjective
    {
        public DailyBonusObjective()
        {
        }

        public override bool UseInAppAction
        {
            get
            {
                return true;
            }
        }

        public override bool UseInLevelAction
        {
            get
            {
                return false;
            }
        }

        public override DailyObjectiveType ObjectiveType
        {
            get
            {
                return DailyObjectiveType.DailyBonus;
            }
        }

        public override void FinalizeAppAction()
        {
            if (_initialzed)
            {
                if (Singleton<App>.IsVaild)
                {
                    App.DailyBonus.CollectedBonus -= OnCollectedDailyBonus;
                }
                _initialzed = false;
            }
        }

        public override void FinalizeLevelAction()
        {
        }

        public override void StartAppAction()
        {
            // The guard keeps a repeated start from adding the handler twice, which would report
            // each collection twice.
            if (_initialzed)
            {
                return;
            }

            // When DailyBonus is missing, nothing is attached and _initialzed stays false, so a
            // later call can try again.
            if (Singleton<App>.IsVaild && App.DailyBonus != null)
            {
                App.DailyBonus.CollectedBonus += OnCollectedDailyBonus;
                _initialzed = true;
            }
        }

        private void OnCollectedDailyBonus()
        {
            NotifyCompleted(1);
        }

        public override void StartLevelAction()
        {
        }
    }
}
