using System;
using UnityEngine;
using TelneDor.ThirdPartyPlugin.Facebook;
using WeaponDatas;

namespace DailyObjective
{
    /// <summary>
    /// A daily objective which is added in addition to the club objectives and which added with scriptable object 
    /// which need to be added to the file DailyOjectiveSet.
    /// </summary>
    [CreateAssetMenu(menuName = "FUG/Daily Objectives/Weapon Bought")]
    public class WeaponBoughtObjective : RandomDailyObjective
    {
        /// <summary>
        /// This objective need to use action in App scene.
        /// </summary>
        public override bool UseInAppAction
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// This objective need not use action in Level scene.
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
                return DailyObjectiveType.WeaponBought;
            }
        }

        /// <summary>
        ///  use this type of action to record the action in App scene.
        /// </summary>
        public override void FinalizeAppAction()
        {
            if (_initialzed)
            {
                // The handler is removed only when the inventory still exists; the flag is cleared
                // regardless.
                if (App.IsVaild && App.User.Inventory != null)
                {
                    App.User.Inventory.ItemAmountChanged -= OnItemAmountChanged;
                }

                _initialzed = false;
            }
        }

        /// <summary>
        /// Not used. Use this type of action to record the action in Level scene.
        /// </summary>
        public override void FinalizeLevelAction()
        {
        }

        /// <summary>
        ///  use this type of action to record the action in App scene.
        /// </summary>
        public override void StartAppAction()
        {
            // Guard against a second ItemAmountChanged handler, which would double-count.
            if (_initialzed)
            {
                return;
            }

            // Stays uninitialized when the App or inventory is missing, so a later start can
            // retry.
            if (App.IsVaild && App.User.Inventory != null)
            {
                App.User.Inventory.ItemAmountChanged += OnItemAmountChanged;
                _initialzed = true;
            }
        }

        /// <summary>
        /// Any change in a weapon's amount counts, whatever the old and new values are, so a
        /// decrease counts too.
        /// </summary>
        void OnItemAmountChanged(ItemData item, int oldAmount, int newAmount)
        {
            if (item is WeaponData)
            {
                NotifyCompleted();
            }
        }

        /// <summary>
        /// Not used. Use this type of action to record the action in Level scene.
        /// </summary>
        public override void StartLevelAction()
        {
        }

    }
}
