/*
 * Counts eliminated targets for a random daily objective by listening to LevelController's
 * TargetEliminated event during a level. StartLevelAction subscribes once, guarded by _initialzed,
 * and marks the objective as executing in the level. FinalizeLevelAction unsubscribes and clears
 * both flags. The app-side hooks are empty because UseInAppAction is false.
 */
using UnityEngine;

using TelneDor.Core;
using TelneDor;

namespace DailyObjective
{
    /// <summary>
    /// the Any Target Killed
    /// </summary>
    [CreateAssetMenu(menuName = "FUG/Daily Objectives/Any Target Killed")]
    public class AnyTargetKilledObjective : RandomDailyObjective
    {
        public AnyTargetKilledObjective()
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

        public override string Description
        {
            get
            {
                // RawDescription is formatted with RequiredAmount as its argument.
                return Localization.Format(RawDescription, RequiredAmount);
            }
        }

        public override DailyObjectiveType ObjectiveType
        {
            get
            {
                return DailyObjectiveType.AnyTargetKill;
            }
        }

        public override void FinalizeAppAction()
        {
        }

        public override void FinalizeLevelAction()
        {
            // The flags are cleared even if the LevelController is already gone, so the next level
            // can subscribe afresh.
            if (_initialzed)
            {
                if (LevelController.Instance)
                {
                    LevelController.Instance.TargetEliminated -= OnTargetEliminatedCallBack;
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
            // Without this guard, a repeated start would add the handler twice and count each kill
            // twice. When no LevelController exists, the flags stay false and nothing is counted
            // until a later call succeeds.
            if (!_initialzed)
            {
                if (LevelController.Instance)
                {
                    LevelController.Instance.TargetEliminated += OnTargetEliminatedCallBack;
                    _initialzed = true;
                    _isExcutingInLevelAction = true;
                }
            }
        }

        /// <summary>
        /// Each elimination event adds exactly one, whatever count carries, and only while a level is
        /// selected.
        /// </summary>
        public void OnTargetEliminatedCallBack(GameObject target, int count)
        {
            if (App.SelectedLevel)
            {
                NotifyCompleted(1);
            }
        }
    }
}
