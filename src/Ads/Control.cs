/*
 * Fronts the game's ad service: it passes interstitial and rewarded-video requests to
 * TelneDor.Services.Ads, counts the interstitials that were actually shown, and keeps a
 * paying-user flag that it mirrors into the service. Through ISaveable the flag and the count are
 * written as a SaveObject and read back in Load. Start subscribes to App's level and menu events,
 * and OnDestroy unsubscribes only while the App singleton is still valid.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using TelneDor.Core;

namespace Ads
{
    public class Control : MonoBehaviour,ISaveable
    {
        private bool _payingUser = false;
        public bool PayingUser
        {
            get
            {
                return _payingUser;
            }
            set
            {
                // The flag is sticky: once true, assigning false leaves it true (true then false
                // gives true), and the result is always copied into the service.
                _payingUser = _payingUser || value;
                TelneDor.Services.Ads.PayingUser = _payingUser;
            }
        }

        private int _intersitialShowedTimes = 0;
        public int InterstitialShowedTimes
        {
            get { return _intersitialShowedTimes; }
            private set { _intersitialShowedTimes = value; }
        }

        public bool CanShowIncentivizedVideo
        {
            get { return HasAvailableVideosIncentivised(); }
        }

        public event Action WatchedVideo;


        private enum SaveTag
        {
            PayingUser,
            InterstitialShowedTime,
        }

        void Start()
        {
            App.LevelLoaded += OnLevelLoaded;
            App.MenusLoaded += OnMenusLoaded;
        }

        void OnDestroy()
        {
            // Skips unsubscribing once the App singleton is no longer valid, so this object's
            // teardown does not touch an App that is already gone.
            if (Singleton<App>.IsVaild)
            {
                App.LevelLoaded -= OnLevelLoaded;
                App.MenusLoaded -= OnMenusLoaded;
            }
        }

        private void OnMenusLoaded()
        {
            UpdateOneTimeAd();
        }

        public void ShowIncentivizedVideo(Video.VideoLocation location, Action<bool> completed)
        {
            // Menu music is paused for the video and resumed in the service callback whatever the
            // result; the caller's callback may be null.
            App.MenuMusic.Pause();
            TelneDor.Services.Ads.Show(TelneDor.Services.Ads.Ad.IncentivizedVideo, location.ToString(), (result) => {
                App.MenuMusic.Unpause();
                if (completed != null) completed(result);
            });
        }

        /// <summary>
        /// Called by the screens that pay by video once the player earned the reward.
        /// </summary>
        public void OnWatchedVideo()
        {
            if (WatchedVideo != null) WatchedVideo();
        }

        public bool CanShowNoAdBanner()
        {
            // The service decides from the running interstitial count whether the no-ads banner
            // may appear.
            return TelneDor.Services.Ads.CanShowNoAds(InterstitialShowedTimes);
        }

        public bool TryShowInterstitial(Interstitial.Location location)
        {
            bool shown = TelneDor.Services.Ads.Show(TelneDor.Services.Ads.Ad.Interstitial, location.ToString(), null);
            // Only a successful show raises the count, and the count is persisted through Save.
            if (shown) InterstitialShowedTimes++;
            return shown;
        }

        private void UpdateOneTimeAd()
        {
        }

        private void OnLevelLoaded(string sceneName, int levelNumber)
        {
        }

        private bool HasAvailableVideosIncentivised()
        {
            return TelneDor.Services.Ads.HasAvailableVideos();
        }


        public void Load(SaveValue saveValue, SaveDocument document) {
            var reader = saveValue as SaveObject;
            if (reader == null) return;
            // The OR here and the one in the setter mean a loaded false cannot clear a flag
            // already set in this session.
            if (reader.Has(SaveTag.PayingUser)) PayingUser = _payingUser || reader[SaveTag.PayingUser];
            if (reader.Has(SaveTag.InterstitialShowedTime)) InterstitialShowedTimes = reader[SaveTag.InterstitialShowedTime];
        }

        public SaveValue Save(SaveDocument document) {
            // Keys are SaveTag values that Load reads back; a tag missing on load leaves the
            // current value unchanged.
            return new SaveObject { 
                [SaveTag.PayingUser] = PayingUser,
                [SaveTag.InterstitialShowedTime] = InterstitialShowedTimes
            };
        }
    }
}
