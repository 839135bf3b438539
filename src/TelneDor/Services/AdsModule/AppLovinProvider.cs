/*
 * Adapts the AppLovin SDK to the ads service's provider, interstitial and video interfaces.
 * Register runs before the first scene loads and hands an instance to Ads.RegisterProvider.
 * Outside the editor, Initialize creates the callback receiver, subscribes CallbackHandler, starts
 * the SDK and preloads a rewarded video. SDK events then pass through CallbackHandler, which logs
 * analytics, preloads the next ad after one is displayed or hidden, and completes the pending
 * video callback.
 */
using System;
using TelneDor.Services;
using UnityEngine;

namespace TelneDor.Services.AdsModule
{
    public class AppLovinProvider : IProvider, IInterstitial, IVideo
    {
        private bool _initialized = false;

        /// <summary>
        /// Holds the completion for the rewarded video in progress; each Show replaces it and the
        /// first reward result clears it.
        /// </summary>
        private Action<bool> _videoCompleted = null;
        private string _videoLastPlacement = string.Empty;

        public string Id
        {
            get { return "applovin"; }
        }

        /// <summary>
        /// The explicit interface member returns the same identifier as the public Id.
        /// </summary>
        string IProvider.Id
        {
            get { return "applovin"; }
        }


        public void CallbackHandler(AppLovinCallbackReceiver.AppLovinEventId evtId)
        {
            switch (evtId)
            {
                case AppLovinCallbackReceiver.AppLovinEventId.LOADEDINTER:
                    AdsAnalytics.LogAdEvent(AdsAnalytics.InterstitialEvent.Cached, Id);
                    break;
                case AppLovinCallbackReceiver.AppLovinEventId.LOADEDREWARDED:
                    AdsAnalytics.LogAdEvent(AdsAnalytics.VideoEvent.Cached, Id);
                    break;
                case AppLovinCallbackReceiver.AppLovinEventId.LOADINTERFAILED:
                    AdsAnalytics.LogAdEvent(AdsAnalytics.InterstitialEvent.CacheFailed, Id);
                    InterstitialCompleted(false);
                    break;
                case AppLovinCallbackReceiver.AppLovinEventId.LOADREWARDEDFAILED:
                    AdsAnalytics.LogAdEvent(AdsAnalytics.VideoEvent.CacheFailed, Id);
                    break;
                case AppLovinCallbackReceiver.AppLovinEventId.DISPLAYEDINTER:
                    AdsAnalytics.LogAdEvent(AdsAnalytics.InterstitialEvent.Shown, Id);
                    // A new interstitial is requested as soon as one is displayed, so the next
                    // request may find one ready.
                    CacheInterstitial();
                    break;
                case AppLovinCallbackReceiver.AppLovinEventId.DISPLAYEDREWARDED:
                    AdsAnalytics.LogAdEvent(AdsAnalytics.VideoEvent.Shown, Id, _videoLastPlacement);
                    break;
                case AppLovinCallbackReceiver.AppLovinEventId.HIDDENINTER:
                    AdsAnalytics.LogAdEvent(AdsAnalytics.InterstitialEvent.Closed, Id);
                    InterstitialCompleted(true);
                    break;
                case AppLovinCallbackReceiver.AppLovinEventId.HIDDENREWARDED:
                    AdsAnalytics.LogAdEvent(AdsAnalytics.VideoEvent.Closed, Id, _videoLastPlacement);
                    // Rewarded videos are re-cached when the video is hidden rather than when it
                    // is displayed.
                    CacheVideo();
                    break;
                case AppLovinCallbackReceiver.AppLovinEventId.REWARDAPPROVED:
                    // The reward outcome comes only from the approve and reject events; CLICKED,
                    // VIDEOBEGAN, VIDEOSTOPPED and NONE fall through unhandled.
                    VideoCompleted(true);
                    break;
                case AppLovinCallbackReceiver.AppLovinEventId.REWARDREJECTED:
                    VideoCompleted(false);
                    break;
            }
        }

        private void VideoCompleted(bool success)
        {
            if (_videoCompleted != null)
            {
                // The callback runs once and is then cleared, so a later duplicate reward event
                // finds nothing to call.
                _videoCompleted(success);
                _videoCompleted = null;
            }
        }

        private void InterstitialCompleted(bool success)
        {
        }

        #region IInterstitial Requirements

        private bool IsInterstitialReady()
        {
            // Always false in the editor, where the SDK is never initialized.
            return !Application.isEditor && AppLovin.HasPreloadedInterstitial(null);
        }

        void IInterstitial.Show(string placement)
        {
            // When nothing is preloaded the call does nothing, and the placement is not passed to
            // the SDK.
            if (IsInterstitialReady())
            {
                AppLovin.ShowInterstitial();
            }
        }

        bool IInterstitial.IsReady()
        {
            return IsInterstitialReady();
        }

        void IInterstitial.Cache()
        {
            CacheInterstitial();
        }

        private void CacheInterstitial()
        {
            // Skips the request, and the Caching log, when an interstitial is already loaded.
            if (IsInterstitialReady()) return;

            AdsAnalytics.LogAdEvent(AdsAnalytics.InterstitialEvent.Caching, Id);
            AppLovin.PreloadInterstitial(null);
        }
        #endregion IInterstitial Requirements

        /// <summary>
        /// Unity calls this automatically before the first scene loads, so the provider is
        /// registered before any scene code asks for ads.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void Register()
        {
            Ads.RegisterProvider(new AppLovinProvider());
        }

        void IProvider.Initialize()
        {
            // Repeat calls do nothing once initialized; in the editor it returns before setting
            // the flag, so every call returns early there.
            if (!_initialized)
            {
                if (Application.isEditor) return;

                // The receiver and subscription exist before the SDK starts, so early SDK events
                // have a listener.
                new GameObject().AddComponent<AppLovinCallbackReceiver>();
                AppLovinCallbackReceiver.EventReceived += CallbackHandler;
                AppLovin.InitializeSdk();

                CacheVideo();
                _initialized = true;

                Debug.Log("AppLovin Initialize!");
            }
        }

        void IVideo.Show(string placement, Action<bool> completed)
        {
            // Readiness is not checked here; the new callback overwrites any one still pending.
            _videoCompleted = completed;
            _videoLastPlacement = placement;
            AppLovin.ShowRewardedInterstitial();
        }

        bool IVideo.IsReady()
        {
            return IsVideoReady();
        }

        private void CacheVideo()
        {
            // Avoids a duplicate load request and Caching log when a rewarded video is already
            // ready.
            if (IsVideoReady()) return;

            AdsAnalytics.LogAdEvent(AdsAnalytics.VideoEvent.Caching, Id);
            AppLovin.LoadRewardedInterstitial(null);
        }

        private bool IsVideoReady()
        {
            return !Application.isEditor && AppLovin.IsIncentInterstitialReady(null);
        }

    }
}
