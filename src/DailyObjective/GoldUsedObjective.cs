/*
 * Tracks hard currency spent for a random daily objective by watching App.User's
 * HardCurrencyChanged event over the app session. StartAppAction subscribes once, and only when
 * the App singleton is valid and a user exists. FinalizeAppAction unsubscribes and clears
 * _initialzed, so the objective can be started again.
 */
using UnityEngine;

using TelneDor.Core;

namespace DailyObjective
{
    /// <summary>
    /// The Gold Used Objective
    /// </summary>
    [CreateAssetMenu(menuName = "FUG/Daily Objectives/Gold Used")]
    public class GoldUsedObjective : RandomDailyObjective
    {
        public GoldUsedObjective()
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

        public override string Description
        {
            get
            {
                return Localization.Format(RawDescription, RequiredAmount);
            }
        }

        public override DailyObjectiveType ObjectiveType
        {
            get
            {
                return DailyObjectiveType.GoldUsed;
            }
        }

        public override void FinalizeAppAction()
        {
            if (_initialzed)
            {
                if (Singleton<App>.IsVaild)
                {
                    App.User.HardCurrencyChanged -= OnHardCurrencyChanged;
                }
                _initialzed = false;
            }
        }

        public override void FinalizeLevelAction()
        {
        }

        public override void StartAppAction()
        {
            // The guard stops a second subscription, which would count each spend twice.
            if (_initialzed)
            {
                return;
            }
            // Without a user, nothing is attached and _initialzed stays false, which lets a later
            // call try again.
            if (Singleton<App>.IsVaild && App.User != null)
            {
                App.User.HardCurrencyChanged += OnHardCurrencyChanged;
                _initialzed = true;
            }
        }

        private void OnHardCurrencyChanged(int oldAmount, int newAmount)
        {
            // Only a decrease counts as spending, and gains are ignored. For example, a change
            // from 30 to 10 reports 20.
            if (oldAmount > newAmount)
            {
                NotifyCompleted(oldAmount - newAmount);
            }
        }

        public override void StartLevelAction()
        {
        }
    }
}
