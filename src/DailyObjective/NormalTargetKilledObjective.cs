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
    [CreateAssetMenu(menuName = "FUG/Daily Objectives/Normal Target Killed")]
    public class NormalTargetKilledObjective : RandomDailyObjective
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
        /// Type of the objective.
        /// </summary>
        public override DailyObjectiveType ObjectiveType
        {
            get
            {
                return DailyObjectiveType.NormalTargetKill;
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
            // Removal needs the level controller to exist; the flags are reset in any case.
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
            // The guard stops duplicate handlers on TargetEliminated, which would make each kill
            // count several times.
            if (!_initialzed && LevelController.Instance)
            {
                LevelController.Instance.TargetEliminated += OnTargetEliminatedCallBack;
                _initialzed = true;
                _isExcutingInLevelAction = true;
            }
        }

        /// <summary>
        /// Counts every target eliminated in a Normal level, one step per event; the count passed
        /// in is ignored.
        /// </summary>
        public void OnTargetEliminatedCallBack(GameObject target,int count)
        {
            if (App.SelectedLevel && App.SelectedLevel.LevelType == LevelData.Type.Normal)
            {
                NotifyCompleted();
            }
        }
    }
}
