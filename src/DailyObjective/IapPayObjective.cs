using UnityEngine;
using TelneDor.ThirdPartyPlugin.Facebook;
using Sniper;

namespace DailyObjective
{
    /// <summary>
    /// A daily objective which is added in addition to the club objectives and which added with scriptable object 
    /// which need to be added to the file DailyOjectiveSet.
    /// </summary>
    [CreateAssetMenu(menuName = "FUG/Daily Objectives/Iap Pay")]
    public class IapPayObjective : RandomDailyObjective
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
        /// The type of this objective.
        /// </summary>
        public override DailyObjectiveType ObjectiveType
        {
            get
            {
                return DailyObjectiveType.IapPay;
            }
        }

        /// <summary>
        /// The finalize function in App scene.
        /// </summary>
        public override void FinalizeAppAction()
        {
            if (_initialzed)
            {
                // When the App is gone the handler is not removed, but the flag is still cleared
                // so a later start subscribes again.
                if (App.IsVaild)
                {
                    App.Store.ItemBought -= OnItemBought;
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
        /// The start function in App scene.
        /// </summary>
        public override void StartAppAction()
        {
            // Early return keeps ItemBought from getting a second handler, which would count each
            // purchase twice.
            if (_initialzed)
            {
                return;
            }

            // With no valid App or store the objective stays uninitialized, so the next start call
            // retries the subscription.
            if (App.IsVaild && App.Store != null)
            {
                App.Store.ItemBought += OnItemBought;
                _initialzed = true;
            }
        }

        /// <summary>
        /// The description of this objective.
        /// </summary>
        public override string Description
        {
            get
            {
                return Localization.Format(RawDescription,RequiredAmount);
            }
        }

        /// <summary>
        /// The item and the quantity bought are ignored; one purchase is one step.
        /// </summary>
        void OnItemBought(Store.IBuyable item, int quantity, Store.Currency currency)
        {
            // Only real-money purchases count; items bought with in-game currency are ignored.
            if (currency == Store.Currency.RealMoney)
            {
                NotifyCompleted();
            }
        }

        /// <summary>
        /// Not used , use it to record the action in Level scene.
        /// </summary>
        public override void StartLevelAction()
        {
        }

     
    }
}
