/*
 * Abstract base for video ad components: subclasses supply a Config and implement setup, show and
 * readiness calls, while VideoLocation names the placements that Control passes on as strings.
 */
using System;
using UnityEngine;

namespace Ads
{
    public abstract class Video : MonoBehaviour
    {
        protected class Config
        {
            /// <summary>
            /// The shared default leaves everything disabled with zero priority, for both regular
            /// and paying users.
            /// </summary>
            public static readonly Config Default = new Config();

            public bool Enabled = false;
            public int Priority = 0;
            public bool EnabledForPayingUser = false;
            public int PriorityForPayingUser = 0;
        }

        protected abstract Config GetConfig();

        public int Priority
        {
            get
            {
                return GetConfig().Priority;
            }
        }

        public bool Enabled
        {
            get { return false; }
        }
        
        public virtual bool SupportsIncentivized
        {
            get { return true; }
        }


        public enum VideoLocation
        {
            None,
            Home,
            Map,
            Shop,
            LevelEnd,
            BuyEnergy,
            NotEnoughEnergy,
            TournamentEnergy,
            VideoBonusPopup,
            NotEnoughCurrency,
            SpinBonus,
            LevelUp,
        }

        public abstract void Setup();
        public abstract void Show();
        public abstract bool IsReady();
        public abstract void ShowIncentivized(VideoLocation location, Action<bool> completed);
        public abstract bool IsIncentivizedReady();

        /// <summary>
        /// Does nothing by default; subclasses override it to preload a video.
        /// </summary>
        public virtual void Cache() { }
    }
}
