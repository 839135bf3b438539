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
    [CreateAssetMenu(menuName = "FUG/Daily Objectives/NormalLevel Win")]
    public class NormalLevelWinObjective : RandomDailyObjective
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
                return DailyObjectiveType.NormalLevelWin;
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
            // If the level controller has been destroyed the handler is not removed, but the flags
            // are still cleared.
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
            // Subscribes once per level session; with no level controller loaded nothing is
            // hooked.
            if (!_initialzed && LevelController.Instance)
            {
                LevelController.Instance.OnWin += OnWinCallBack;
                _initialzed = true;
                _isExcutingInLevelAction = true;
            }
        }

        /// <summary>
        /// Shares OnWin with the special, multi-kill and wanted objectives; the level type decides
        /// which one counts.
        /// </summary>
        public void OnWinCallBack()
        {
            // Only Normal levels count, so Repetition and Special wins are ignored here.
            if (App.SelectedLevel && App.SelectedLevel.LevelType == LevelData.Type.Normal)
            {
                NotifyCompleted();
            }
        }
    }
}
