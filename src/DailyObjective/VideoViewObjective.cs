/*
 * Counts watched ad videos for a fixed daily objective by handling App.Ads's WatchedVideo event
 * during the app session. StartAppAction subscribes once, and only when the App singleton is valid
 * and App.Ads exists. FinalizeAppAction detaches the handler and clears _initialzed. Each event
 * reports 1 through NotifyCompleted.
 */
using UnityEngine;

using TelneDor.Core;

namespace DailyObjective
{
    /// <summary>
    /// the Video View Objective
    /// </summary>
    [CreateAssetMenu(menuName = "FUG/Daily Objectives/View Video")]
    public class VideoViewObjective : FixedDailyObjective
    {
        public VideoViewObjective()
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

        public override string Description
        {
            get
            {
                return Localization.Format(RawDescription, RequiredAmount);
            }
        }

        public override DailyObjectiveType ObjectiveType
        {
            get
            {
                return DailyObjectiveType.VideoView;
            }
        }

        public override void FinalizeAppAction()
        {
            if (_initialzed)
            {
                if (Singleton<App>.IsVaild)
                {
                    // The handler is removed only while App.Ads tests true. _initialzed is cleared
                    // either way, so a later start subscribes again.
                    if (App.Ads)
                    {
                        App.Ads.WatchedVideo -= OnWatchVideoChanged;
                    }
                }
                _initialzed = false;
            }
        }

        public override void FinalizeLevelAction()
        {
        }

        public override void StartAppAction()
        {
            // The guard keeps a second subscription from counting each video twice.
            if (_initialzed)
            {
                return;
            }
            if (Singleton<App>.IsVaild)
            {
                // When App.Ads is missing, nothing is attached and _initialzed stays false, so a
                // later call can try again.
                if (App.Ads)
                {
                    App.Ads.WatchedVideo += OnWatchVideoChanged;
                    _initialzed = true;
                }
            }
        }

        public override void StartLevelAction()
        {
        }

        private void OnWatchVideoChanged()
        {
            NotifyCompleted(1);
        }
    }
}
