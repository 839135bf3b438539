/*
 * Tracks soft currency spent for a random daily objective by watching App.User's
 * SoftCurrencyChanged event for the app session rather than per level. StartAppAction subscribes
 * once, and only when the App singleton is valid and has a user. FinalizeAppAction removes the
 * handler and clears _initialzed, so a later start can subscribe again.
 */
using UnityEngine;
using TelneDor.Core;
using TelneDor;

namespace DailyObjective
{
    /// <summary>
    /// the Bank Note Used Objective
    /// </summary>
    [CreateAssetMenu(menuName = "FUG/Daily Objectives/BankUsed Used")]
    public class BankNoteUsedObjective : RandomDailyObjective
    {
        public BankNoteUsedObjective()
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
                return DailyObjectiveType.BankNoteUsed;
            }
        }

        public override void FinalizeAppAction()
        {
            if (_initialzed)
            {
                if (Singleton<App>.IsVaild)
                {
                    App.User.SoftCurrencyChanged -= OnSoftCurrencyChanged;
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
            // If there is no user yet, _initialzed stays false and a later call tries again.
            if (Singleton<App>.IsVaild && App.User != null)
            {
                App.User.SoftCurrencyChanged += OnSoftCurrencyChanged;
                _initialzed = true;
            }
        }

        private void OnSoftCurrencyChanged(long oldAmount, long newAmount)
        {
            // Only a decrease counts as spending, and gains are ignored. For example, a change
            // from 500 to 380 reports 120, with the long difference cast to int.
            if (oldAmount > newAmount)
            {
                NotifyCompleted((int) (oldAmount - newAmount));
            }
        }

        public override void StartLevelAction()
        {
        }
    }
}
