using UnityEngine;
using TelneDor.ThirdPartyPlugin.Facebook;
using TelneDor.Services.Wheel;

namespace DailyObjective
{
    /// <summary>
    /// A daily objective which is added in addition to the club objectives and which added with scriptable object 
    /// which need to be added to the file DailyObjectiveSet.
    /// </summary>
    [CreateAssetMenu(menuName = "FUG/Daily Objectives/Spin Rotate")]
    public class SpinRotateObjective : RandomDailyObjective
    {
        /// <summary>
        /// This objective needs the action in App scene.
        /// </summary>
        public override bool UseInAppAction
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// This objective doesn't need the action in Level scene.
        /// </summary>
        public override bool UseInLevelAction
        {
            get
            {
                return false;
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
        /// The type of objective
        /// </summary>
        public override DailyObjectiveType ObjectiveType
        {
            get
            {
                return DailyObjectiveType.SpinRotate;
            }
        }

        /// <summary>
        /// The finalize function in App scene.
        /// </summary>
        public override void FinalizeAppAction()
        {
            if (_initialzed)
            {
                // Being a static event, the handler is removed without any existence check.
                WheelManager.ComputedSpinRewards -= OnSpinChanged;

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
        /// The start function in App scene.
        /// </summary>
        public override void StartAppAction()
        {
            // Without this guard a repeated start would add a second handler and double every spin
            // count.
            if (_initialzed)
            {
                return;
            }
            // WheelManager.ComputedSpinRewards is static, so no instance check is needed before
            // subscribing.
            WheelManager.ComputedSpinRewards += OnSpinChanged;
            _initialzed = true;
        }

        /// <summary>
        /// Unlike the other objectives, this passes the event's count on, so one event can add
        /// several steps at once.
        /// </summary>
        void OnSpinChanged(int count)
        {
            NotifyCompleted(count);
        }

        /// <summary>
        /// Not used. Use it to record the action in Level scene.
        /// </summary>
        public override void StartLevelAction()
        {
        }
    }
}
