/*
 * Completes a fixed daily objective once the player is logged in to Facebook. If a session already
 * exists, StartAppAction reports at once. Otherwise it subscribes to SessionStateChanged and
 * waits, and FinalizeAppAction removes that handler.
 */
using UnityEngine;
using TelneDor.Core;

namespace DailyObjective
{
    /// <summary>
    /// the FaceBook Login Objective
    /// </summary>
    [CreateAssetMenu(menuName = "FUG/Daily Objectives/FaceBook Login")]
    public class FaceBookLoginObjective : FixedDailyObjective
    {
        public FaceBookLoginObjective()
        {
        }

        public override bool UseInAppAction
        {
            get
            {
                return true;
            }
        }

        public override bool UseInLevelAction
        {
            get
            {
                return false;
            }
        }

        public override DailyObjectiveType ObjectiveType
        {
            get
            {
                return DailyObjectiveType.FaceBookLogined;
            }
        }

        public override void FinalizeAppAction()
        {
            if (_initialzed)
            {
                if (Singleton<App>.IsVaild)
                {
                    App.Facebook.SessionStateChanged -= OnFacebookSessionChanged;
                }
                // _initialzed is cleared even when the App singleton is gone, so a later
                // StartAppAction subscribes anew.
                _initialzed = false;
            }
        }

        public override void FinalizeLevelAction()
        {
        }

        public override void StartAppAction()
        {
            if (_initialzed)
            {
                return;
            }
            if (Singleton<App>.IsVaild && App.Facebook != null)
            {
                // When the player is already logged in, this reports 1 and returns without
                // subscribing. That leaves _initialzed false, so FinalizeAppAction has nothing to
                // detach.
                if (App.Facebook.IsLoggedIn)
                {
                    NotifyCompleted(1);
                    return;
                }
                App.Facebook.SessionStateChanged += OnFacebookSessionChanged;
                _initialzed = true;
            }
        }

        private void OnFacebookSessionChanged()
        {
            // A session change that leaves App.Facebook missing or logged out reports nothing.
            if (App.Facebook && App.Facebook.IsLoggedIn)
            {
                NotifyCompleted(1);
            }
        }

        public override void StartLevelAction()
        {
        }
    }
}
