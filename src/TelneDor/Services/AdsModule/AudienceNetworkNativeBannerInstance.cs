/*
 * Takes one Audience Network native banner for a single placement through a cycle of loading,
 * showing and reloading. Cache creates and loads an ad. The ad's load, failure and click callbacks
 * then drive the state, and a failed load is retried after 30 seconds on a coroutine run by the
 * parent MonoBehaviour. Show binds the loaded ad to a caller's INativeZone. Destroy or a click
 * disposes it, raises OnDisposed for that zone and starts a fresh Cache.
 */
using System;
using System.Collections;
using AudienceNetwork;
using UnityEngine;

namespace TelneDor.Services.AdsModule
{
    public class AudienceNetworkNativeBannerInstance
    {
        private Placement                   _placement;
        private MonoBehaviour               _parent;
        private NativeBannerAd              _nativeBannerAd;
        private Coroutine                   _delayCacheCoroutine;
        private bool                        _isLoaded;
        private bool                        _isShowing;
        private INativeZone                 _nativeZone;

        public  Action                      OnLoaded;
        public  Action<INativeZone>         OnDisposed;
        public AudienceNetworkNativeBannerInstance(Placement placement, MonoBehaviour behaviour)
        {
            _placement = placement;
            _parent = behaviour;
        }

        /// <summary>
        /// Ready means loaded and not yet given to a zone; Show clears _isLoaded, so a shown banner
        /// stays unready until it is disposed and cached again.
        /// </summary>
        public bool IsReady { get { return _isLoaded && !_isShowing; } }
        
        public void Cache()
        {            
            // Returns while a retry is pending or an ad is loaded or showing; a call while a load
            // is still in flight passes this check and replaces that ad.
            if (_delayCacheCoroutine != null || _isLoaded || _isShowing) return;

            if (_nativeBannerAd != null)
                _nativeBannerAd.Dispose();

            _isLoaded = false;
            _isShowing = false;

            // Without a placement id nothing is loaded and no retry is scheduled, so the instance
            // stays unready.
            if (_placement == null || string.IsNullOrEmpty(_placement.Id)) return;

            _nativeBannerAd = new NativeBannerAd(_placement.Id);
            _nativeBannerAd.RegisterGameObject(_parent.gameObject);
            _nativeBannerAd.NativeAdDidLoad = OnNativeAdLoaded;
            _nativeBannerAd.NativeAdDidFinishHandlingClick = OnNativeAdClicked;
            _nativeBannerAd.NativeAdDidFailWithError = OnNativeAdFailed;
            _nativeBannerAd.LoadAd();
        }
        
        void OnWillLogImpression()
        {
        }

        void OnNativeAdClicked()
        {   
            // A click ends this ad's use: Dispose reports the zone, and Cache starts loading a
            // replacement.
            Dispose();
            Cache();
        }

        void OnNativeAdFailed(string error)
        {
            _isLoaded = false;
            // The stored handle makes Cache return during the wait and lets a later successful
            // load cancel the retry.
            _delayCacheCoroutine = _parent.StartCoroutine(DelayCacheCoroutine());            
        }

        IEnumerator DelayCacheCoroutine ()
        {
            yield return new WaitForSeconds(30);
            // Cleared before Cache so that its pending-retry check does not stop this reload.
            _delayCacheCoroutine = null;

            Cache();
        }

        void OnNativeAdLoaded()
        {
            _isLoaded = true;

            if (_delayCacheCoroutine != null)
            {
                _parent.StopCoroutine(_delayCacheCoroutine);
                _delayCacheCoroutine = null;
            }

            if (OnLoaded != null) OnLoaded();

            Debug.Log("Native Banner " + _placement.Name + " Loaded!");
        }
        
        public void Show(INativeZone nativeZone)
        {
            if (nativeZone == null || _nativeBannerAd == null) return;            
            
            _nativeBannerAd.RegisterGameObject(nativeZone.IconView.gameObject);
            _nativeBannerAd.RegisterGameObjectsForInteraction(nativeZone.IconView, nativeZone.CTARectTransform, nativeZone.Camera);

            if (nativeZone.AdChoices)
                nativeZone.AdChoices.SetAd(_nativeBannerAd);

            if (nativeZone.AdvertiserName) nativeZone.AdvertiserName.text = _nativeBannerAd.AdvertiserName;
            if (nativeZone.SocialContext) nativeZone.SocialContext.text = _nativeBannerAd.SocialContext;            
            if (nativeZone.Body) nativeZone.Body.text = _nativeBannerAd.Body;            
            if (nativeZone.Sponsored) nativeZone.Sponsored.text = _nativeBannerAd.SponsoredTranslation;
            if (nativeZone.CallToAction) nativeZone.CallToAction.text = _nativeBannerAd.CallToAction;

            // The zone is kept so Destroy can match it and Dispose can pass it to OnDisposed.
            _nativeZone = nativeZone;
            _isLoaded = false;
            _isShowing = true;
        }        
        
        public void Destroy(INativeZone nativeZone)
        {
            // Acts only for the zone this instance is showing, which lets the provider pass one
            // zone to every instance.
            if (_isShowing && _nativeZone == nativeZone)
            {
                Dispose(); 
                Cache();
            }            
        }

        public void Dispose()
        {
            if (_nativeBannerAd != null)
                _nativeBannerAd.Dispose();

            // Raised only for a showing ad, and before _nativeZone is cleared so the handler
            // receives that zone.
            if(_isShowing && OnDisposed != null) OnDisposed(_nativeZone);
            
            _isShowing = false;
            _isLoaded = false;
            _nativeZone = null;
        }
    }
}
