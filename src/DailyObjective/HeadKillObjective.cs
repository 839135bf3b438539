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
    [CreateAssetMenu(menuName = "FUG/Daily Objectives/Head Killed")]
    public class HeadKillObjective : RandomDailyObjective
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
                return Localization.Format(RawDescription, RequiredAmount);
            }
        }

        /// <summary>
        /// Type of the objective.
        /// </summary>
        public override DailyObjectiveType ObjectiveType
        {
            get
            {
                return DailyObjectiveType.HeadKill;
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
            // The guard makes a second call harmless, so finalizing twice never removes the
            // handler twice or resets state that a later start set up.
            if (_initialzed)
            {
                if (LevelController.Instance)
                {
                    // Unsubscribe only while the level controller still exists; if it has gone,
                    // its event list goes with it, and the flags below are reset either way.
                    LevelController.Instance.HeadshotScored -= OnHeadshotScored;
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
            // Subscribes at most once per start/finalize cycle; with no level controller loaded
            // nothing is hooked and a later call may try again.
            if (!_initialzed && LevelController.Instance)
            {
                // Each headshot counts as one step toward the objective, with no filter on level
                // type.
                LevelController.Instance.HeadshotScored += OnHeadshotScored;
                _initialzed = true;
                _isExcutingInLevelAction = true;
            }
        }

        /// <summary>
        /// Hooked to HeadshotScored, so it fires once per headshot.
        /// </summary>
        public void OnHeadshotScored()
        {
            NotifyCompleted();
        }
    }
}
