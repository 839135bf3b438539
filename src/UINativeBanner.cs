/*
 * Shows a native banner ad in one zone and cycles its advertiser name, social context and body
 * text every _duration seconds. Start subscribes to the app's native banner events and tries to
 * show right away. A later load event retries if nothing is showing. A dispose event for this zone
 * hides it so the next load can show again. OnDestroy unsubscribes and hides the zone.
 */
using UnityEngine;
using TelneDor.Core;
using DG.Tweening;
using UnityEngine.UI;
using TelneDor.Services.AdsModule;

public class UINativeBanner : MonoBehaviour
{
    [Header("- Native Ad UI -")]
    [SerializeField] private float _duration = 5f;
    [SerializeField] private UINativeZone _nativeZone;
    
    private int _currentIndex;

    private bool _tweenTwice;
    private bool _isShowing;
    
    private float _lastChangeTime;
    private float _lastShowTime;

    private void Start()
    {
        ConnectEvent();

        TryShowAd();
    }

    private void Update()
    {
        if(_isShowing)
        {
            // With _duration 5 and a show at t=10, swaps happen on the first frames after t=15,
            // t=20 and so on.
            if(_lastChangeTime + _duration < Time.time)
            {
                _lastChangeTime = Time.time;
                SetDisplay();
            }
        }
    }

    private void OnDestroy()
    {
        UnconnectEvent();

        _isShowing = false;

        // The App singleton may already be gone during teardown, so it is checked before hiding.
        if (Singleton<App>.IsVaild)
            App.NativeBannerAd.Hide(_nativeZone);

        _nativeZone.gameObject.SetActive(false);
    }

    private void UnconnectEvent()
    {
        if (Singleton<App>.IsVaild)
        {
            App.NativeBannerAd.OnNativeBannerLoaded -= OnNativeAdLoaded;
            App.NativeBannerAd.OnNativeBannerDisposed -= OnNativeBannerDisposed;
        }
    }

    private void ConnectEvent()
    {
        App.NativeBannerAd.OnNativeBannerLoaded += OnNativeAdLoaded;
        App.NativeBannerAd.OnNativeBannerDisposed += OnNativeBannerDisposed;
    }

    private void OnNativeBannerDisposed(INativeZone zone)
    {
        // Dispose events for other zones are ignored.
        if(zone as UINativeZone == _nativeZone)
        {
            _nativeZone.gameObject.SetActive(false);
            _isShowing = false;
            print("Native Disposed");
        }
    }

    private void TryShowAd()
    {
        if(App.NativeBannerAd.IsReady && !_isShowing)
        {
            ShowAd();
        }
    }
    
    private void OnNativeAdLoaded()
    {
        TryShowAd();
    }
    
    private void ShowAd()
    {
        _nativeZone.gameObject.SetActive(true);
        App.NativeBannerAd.Show(_nativeZone);
        _currentIndex = 0;
        _lastShowTime = Time.time;
        // Resetting the timer here makes the first swap come a full _duration after showing.
        _lastChangeTime = Time.time;
        _isShowing = true;
    }
    
    /// <summary>
    /// Fades the current text out over 0.1 s, hides it, advances the index, then shows the next
    /// text and fades it in. The closure reassigns t, so the fade-in applies to the new text.
    /// </summary>
    private void SetDisplay()
    {
        var t = GetCurrentText();
        t.DOFade(0f, 0.1f).SetEase(Ease.OutQuad).OnComplete(()=> {
            t.gameObject.SetActive(false);

            _currentIndex++;

            t = GetCurrentText();
            t.gameObject.SetActive(true);

            t.DOFade(1f, 0.1f).SetEase(Ease.OutQuad).PlayForward();
        }).PlayForward();
    }

    private Text GetCurrentText()
    {
        // The index only grows, and the modulo keeps the choice cycling. For example, index 4
        // gives 1, which is SocialContext.
        switch (_currentIndex % 3)
        {
            case 0:
                return _nativeZone.AdvertiserName;
            case 1:
                return _nativeZone.SocialContext;
            case 2:
                return  _nativeZone.Body;
                
        }

        return _nativeZone.AdvertiserName;
    }
}
