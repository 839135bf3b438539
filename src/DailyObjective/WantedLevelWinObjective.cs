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
    [CreateAssetMenu(menuName = "FUG/Daily Objectives/WantedLevel Win")]
    public class WantedLevelWinObjective : RandomDailyObjective
    {
        /// <summary>
        ///  This objective  doesn't use action in App scene.
        /// </summary>
        public override bool UseInAppAction
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        ///  This objective  use action in Level scene.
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
                return DailyObjectiveType.WantedLevelWin;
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
            if (_initialzed)
            {
                // Removal is skipped without a level controller; the flags are reset either way.
                if (LevelController.Instance)
                {
                    LevelController.Instance.OnWin -= OnWinCallBack;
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
            // Subscribes once per level session, and only when a level controller is loaded.
            if (!_initialzed && LevelController.Instance)
            {
                LevelController.Instance.OnWin += OnWinCallBack;
                _initialzed = true;
                _isExcutingInLevelAction = true;
            }
        }

        /// <summary>
        /// Counts a win only on a Repetition level with repetition index 1; index 0 belongs to
        /// MultiKillLevelWinObjective.
        /// </summary>
        public void OnWinCallBack()
        {
            if (App.SelectedLevel && (App.SelectedLevel.LevelType == LevelData.Type.Repetition)
                && (App.User.Regions.Selected.SelectedRepetitionIndex == 1))
            {
                NotifyCompleted();
            }
        }
    }
}
