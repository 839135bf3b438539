using System;
using UnityEngine;
using TelneDor.ThirdPartyPlugin.Facebook;

namespace DailyObjective
{
    /// <summary>
    /// A daily objective which is added in addition to the club objectives and which added with scriptable object 
    /// which need to be added to the file DailyObjectiveSet.
    /// </summary>
    [CreateAssetMenu(menuName = "FUG/Daily Objectives/Piggy Broken")]
    public class PiggyBrokenObjective : RandomDailyObjective
    {
        /// <summary>
        /// This objective uses action in App scene.
        /// </summary>
        public override bool UseInAppAction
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
        /// This objective doesn't use action in Level scene.
        /// </summary>
        public override bool UseInLevelAction
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Type of the objective.
        /// </summary>
        public override DailyObjectiveType ObjectiveType
        {
            get
            {
                return DailyObjectiveType.PiggyBankBroke;
            }
        }

        /// <summary>
        /// Used it to record the action in App scene. 
        /// </summary>
        public override void FinalizeAppAction()
        {
            if (_initialzed)
            {
                // Both the App and the indicator must exist to remove the handler; the flag is
                // cleared anyway.
                if (App.IsVaild)
                {
                    if (App.PiggyBankIndicator)
                    {
                        App.PiggyBankIndicator.BrokenPiggyBank -= OnBrokenPiggyBank;
                    }
                }

                _initialzed = false;
            }
        }

        /// <summary>
        /// Not used. Use it to record the action in Level scene.
        /// </summary>
        public override void FinalizeLevelAction()
        {
        }

        /// <summary>
        /// used for record when the scene is in App.
        /// </summary>
        public override void StartAppAction()
        {
            // Early return keeps BrokenPiggyBank from getting a second handler and counting each
            // break twice.
            if (_initialzed)
            {
                return;
            }

            // The indicator may be missing; the objective then stays uninitialized and the next
            // start call retries.
            if (App.IsVaild && App.PiggyBankIndicator)
            {
                App.PiggyBankIndicator.BrokenPiggyBank += OnBrokenPiggyBank;
                _initialzed = true;
            }
        }

        /// <summary>
        ///  Not used. Use it to record the action when the scene is in Level scene.
        /// </summary>
        public override void StartLevelAction()
        {
        }

        /// <summary>
        /// Callback by the piggy bank indicator.
        /// </summary>
        public void OnBrokenPiggyBank()
        {
            // Each broken piggy bank counts as one step.
            NotifyCompleted();
        }
    }
}
