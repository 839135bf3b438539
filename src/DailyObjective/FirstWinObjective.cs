/*
 * Completes a fixed daily objective on a level win by subscribing to LevelController's OnWin event
 * during a level. StartLevelAction subscribes once and marks the objective as executing in the
 * level. FinalizeLevelAction unsubscribes and clears both flags.
 */
using UnityEngine;
using TelneDor.Core;
using TelneDor;

namespace DailyObjective
{
    /// <summary>
    /// the First Win Objective
    /// </summary>
    [CreateAssetMenu(menuName = "FUG/Daily Objectives/First Win")]
    public class FirstWinObjective : FixedDailyObjective
    {
        public FirstWinObjective()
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
                return Localization.Format(RawDescription, RequiredAmount);
            }
        }

        public override DailyObjectiveType ObjectiveType
        {
            get
            {
                return DailyObjectiveType.FirstWin;
            }
        }

        public override void FinalizeAppAction()
        {
        }

        public override void FinalizeLevelAction()
        {
            if (_initialzed)
            {
                // The flags are reset even without a LevelController, so the next level can
                // subscribe again.
                if (LevelController.Instance)
                {
                    LevelController.Instance.OnWin -= OnFirstWinCallBack;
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
            // The guard prevents a double subscription. With no LevelController present, the flags
            // stay false and a later call tries again.
            if (!_initialzed)
            {
                if (LevelController.Instance)
                {
                    LevelController.Instance.OnWin += OnFirstWinCallBack;
                    _initialzed = true;
                    _isExcutingInLevelAction = true;
                }
            }
        }

        public void OnFirstWinCallBack()
        {
            // Unlike AnyLevelWinObjective, this makes no check on App.SelectedLevel. Every OnWin
            // received while subscribed calls NotifyCompleted(1).
            NotifyCompleted(1);
        }
    }
}
