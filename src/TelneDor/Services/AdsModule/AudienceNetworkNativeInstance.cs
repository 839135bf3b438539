/*
 * Wraps one Audience Network native ad placement: it loads the ad, retries after failures, and
 * binds a loaded ad to a UI zone. Cache starts a load unless a retry is pending or an ad is
 * already loaded or showing. The SDK callbacks either mark the ad loaded or schedule a retry on
 * the parent MonoBehaviour, with a delay that grows with consecutive failures. Show copies the
 * ad's text into a zone and moves the instance from loaded to showing. Destroy releases a shown ad
 * and starts a fresh load, while Dispose releases everything without reloading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AudienceNetwork;
using UnityEngine.UI;

namespace TelneDor.Services.AdsModule
{
    public class AudienceNetworkNativeInstance
    {
        private Placement _placement;
        private MonoBehaviour _parent;
        private NativeAd _nativeAd;
        private Coroutine _delayCacheCoroutine;
        
        private bool _isLoaded, _isShowing;
        private int _failCount;

        public AudienceNetworkNativeInstance(Placement placement,MonoBehaviour behaviour)
        {
            _placement = placement;
            _parent = behaviour;
        }
        
        public bool IsReady { get { return _isLoaded && !_isShowing; } }
        public bool Showing { get { return _isShowing; } }
        
        public Action OnLoaded;
        
        public void Cache()
        {
            // Returning while a delayed retry is pending keeps direct calls from bypassing the
            // backoff.
            if(_delayCacheCoroutine != null || _isLoaded || _isShowing) return;
            if (_nativeAd != null){ _nativeAd.Dispose(); }
            
            _isLoaded = false;
            // With no placement or id nothing is loaded and IsReady stays false.
            if (_placement == null || string.IsNullOrEmpty(_placement.Id)) return;
            
            _nativeAd = new NativeAd(_placement.Id);
            _nativeAd.RegisterGameObject(_parent.gameObject);
            _nativeAd.NativeAdDidLoad = OnNativeDidLoaded;
            _nativeAd.NativeAdDidFailWithError = OnNativeAdFailedWithError;
            _nativeAd.LoadAd();
        }
        
        private void OnNativeAdFailedWithError(string error)
        {
            _isLoaded = false;
            Debug.Log("Audience Network Native Ad(" + _placement.Name + ") Load Error" + error);
            _failCount++;
            // The retry coroutine runs on the parent MonoBehaviour, so the parent must stay active
            // for the retry to fire.
            _delayCacheCoroutine = _parent.StartCoroutine(DelayCacheNativeCoroutine());
        }

        IEnumerator DelayCacheNativeCoroutine()
        {
            // The delay is 30 s times the number of consecutive failures, so the first failure
            // waits 30 s and the third waits 90 s. It has no upper limit.
            yield return new WaitForSeconds(_failCount * 30);
            // This is cleared before calling Cache; otherwise Cache's guard would return at once.
            _delayCacheCoroutine = null;
            Cache();
        }
        
        private void OnNativeDidLoaded()
        {
            _isLoaded = true;
            // A successful load resets the backoff.
            _failCount = 0;
            
            if(_delayCacheCoroutine != null)
            {
                _parent.StopCoroutine(_delayCacheCoroutine);
                _delayCacheCoroutine = null;
            }
            
            if (OnLoaded != null) OnLoaded();
        }

        /// <summary>
        /// Returns true once the ad is bound to the zone. Otherwise it starts a load and returns
        /// false, so the caller can try again after OnLoaded.
        /// </summary>
        public bool Show(INativeZone nativeZone)
        {
            if (_nativeAd != null && _isLoaded)
            {
                // Binding reads MediaView and its parent, so a zone must supply both.
                _nativeAd.RegisterGameObject(nativeZone.MediaView.parent.gameObject);
                _nativeAd.RegisterGameObjectsForInteraction(nativeZone.MediaView, nativeZone.CTARectTransform,
                    nativeZone.IconView,
                    nativeZone.Camera);

                // Unassigned optional text and AdChoices elements are skipped.
                if (nativeZone.AdChoices) { nativeZone.AdChoices.SetAd(_nativeAd); }
                if (nativeZone.AdvertiserName) { nativeZone.AdvertiserName.text = _nativeAd.AdvertiserName; }
                if (nativeZone.SocialContext) { nativeZone.SocialContext.text = _nativeAd.SocialContext; }
                if (nativeZone.Body) { nativeZone.Body.text = _nativeAd.Body; }
                if (nativeZone.Sponsored) { nativeZone.Sponsored.text = _nativeAd.SponsoredTranslation; }
                if (nativeZone.CallToAction) { nativeZone.CallToAction.text = _nativeAd.CallToAction; }

                // While showing, the instance is not ready and Cache will not reload it until
                // Destroy clears the showing state.
                _isLoaded = false;
                _isShowing = true;
                return true;
            }

            Cache();

            return false;
        }

        public void Destroy()
        {
            if (_isShowing)
            {
                if (_nativeAd)
                {
                    _nativeAd.Dispose();
                    _nativeAd = null;
                }
                
                _isLoaded = false;
                _isShowing = false;

                // Starts loading a replacement right after the shown ad is released.
                Cache();
            }
        }

        /// <summary>
        /// Unlike Destroy, this starts no new load. The parent is checked because its Unity object
        /// may already be destroyed.
        /// </summary>
        public void Dispose()
        {
            if (_nativeAd != null) _nativeAd.Dispose();
            if(_delayCacheCoroutine != null && _parent)
            {
                _parent.StopCoroutine(_delayCacheCoroutine);
            }

            _delayCacheCoroutine = null;

            _isLoaded = _isShowing = false;
        }
    }
} // namespace TelneDor.Services.AdsModule
