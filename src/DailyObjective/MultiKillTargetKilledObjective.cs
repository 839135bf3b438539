using System;
using UnityEngine;
using TelneDor.ThirdPartyPlugin.Facebook;
using Sniper;

namespace DailyObjective
{
    /// <summary>
    /// A daily objective which is added in addition to the club objectives and which added with scriptable object 
    /// which need to be added to the file DailyOjectiveSet.
    /// </summary>
    [CreateAssetMenu(menuName = "FUG/Daily Objectives/MultiKill Target Killed")]
    public class MultiKillTargetKilledObjective : RandomDailyObjective
    {
        /// <summary>
        /// This objective doesn't use action in App scene.
        /// </summary>
        public override bool UseInAppAction
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// This objective use action in Level scene.
        /// </summary>
        public override bool UseInLevelAction
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The objective description.
        /// </summary>
        public override string Description
        {
            get
            {
                return Localization.Format(RawDescription,RequiredAmount);
            }
        }

        /// <summary>
        /// Type of the objective.
        /// </summary>
        public override DailyObjectiveType ObjectiveType
        {
            get
            {
                return DailyObjectiveType.MultiKillTargetKill;
            }
        }

        /// <summary>
        /// Not used. Use this type of action to record the action in App scene.
        /// </summary>
        public override void FinalizeAppAction()
        {
        }

        /// <summary>
        ///  use this type of action to record the action in Level scene.
        /// </summary>
        public override void FinalizeLevelAction()
        {
            if (_initialzed)
            {
                // Removal is skipped when no level controller exists; the flags are reset either
                // way so start can subscribe again.
                if (LevelController.Instance)
                {
                    LevelController.Instance.TargetEliminated -= OnTargetEliminatedCallBack;
                }

                _initialzed = false;
                _isExcutingInLevelAction = false;
            }
        }

        /// <summary>
        /// Not used. Use this type of action to record the action in App scene.
        /// </summary>
        public override void StartAppAction()
        {
        }

        /// <summary>
        ///  use this type of action to record the action in Level scene.
        /// </summary>
        public override void StartLevelAction()
        {
            // The guard keeps TargetEliminated from gaining duplicate handlers, which would count
            // each kill more than once.
            if (!_initialzed && LevelController.Instance)
            {
                LevelController.Instance.TargetEliminated += OnTargetEliminatedCallBack;
                _initialzed = true;
                _isExcutingInLevelAction = true;
            }
        }

        /// <summary>
        /// Each eliminated target is one step; the target object and the count passed in are not
        /// used.
        /// </summary>
        public void OnTargetEliminatedCallBack(GameObject target, int count)
        {
            // Counts only in a Repetition level at repetition index 0, the same filter as
            // MultiKillLevelWinObjective.
            if (App.SelectedLevel && (App.SelectedLevel.LevelType == LevelData.Type.Repetition)
                && (App.User.Regions.Selected.SelectedRepetitionIndex == 0))
            {
                NotifyCompleted();
            }
        }
    }
}
