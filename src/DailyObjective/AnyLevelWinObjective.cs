/*
 * Counts level wins for a random daily objective by listening to LevelController's OnWin event
 * while a level runs. StartLevelAction attaches the handler and sets _initialzed and
 * _isExcutingInLevelAction. FinalizeLevelAction detaches the handler and clears both flags, so the
 * two calls are expected in pairs for each level. Each win that arrives while a level is selected
 * adds 1 through NotifyCompleted.
 */
using UnityEngine;

using TelneDor.Core;
using TelneDor;

namespace DailyObjective
{
    /// <summary>
    /// the Any Level Win Objective
    /// </summary>
    [CreateAssetMenu(menuName = "FUG/Daily Objectives/AnyLevel Win")]
    public class AnyLevelWinObjective : RandomDailyObjective
    {
        public AnyLevelWinObjective()
        {
        }

        public override bool UseInAppAction
        {
            get
            {
                return false;
            }
        }

        public override bool UseInLevelAction
        {
            get
            {
                return true;
            }
        }

        public override DailyObjectiveType ObjectiveType
        {
            get
            {
                return DailyObjectiveType.AnyLevelWin;
            }
        }

        public override string Description
        {
            get
            {
                return Localization.Format(RawDescription, RequiredAmount);
            }
        }

        public override void FinalizeAppAction()
        {
        }

        public override void FinalizeLevelAction()
        {
            // The flags are reset even when no LevelController remains, so the next
            // StartLevelAction can subscribe again.
            if (_initialzed)
            {
                if (LevelController.Instance)
                {
                    LevelController.Instance.OnWin -= OnWinCallBack;
                }
                _initialzed = false;
                _isExcutingInLevelAction = false;
            }
        }

        public override void StartAppAction()
        {
        }

        public override void StartLevelAction()
        {
            // The _initialzed guard stops a second subscription, which would count one win twice.
            // If no LevelController exists yet, the flag stays false and a later call tries again.
            if (!_initialzed)
            {
                if (LevelController.Instance)
                {
                    LevelController.Instance.OnWin += OnWinCallBack;
                    _initialzed = true;
                    _isExcutingInLevelAction = true;
                }
            }
        }

        public void OnWinCallBack()
        {
            if (App.SelectedLevel)
            {
                NotifyCompleted(1);
            }
        }
    }
}
