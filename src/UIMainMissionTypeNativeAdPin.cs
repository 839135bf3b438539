using AudienceNetwork;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads an Audience Network native ad each time this object is enabled and fills in the advertiser
/// name and call-to-action text once the ad loads. The media view and call-to-action button are
/// registered as the clickable areas, and AdChoices is bound to the loaded ad. Disabling the object
/// disposes the current ad.
/// </summary>
public class UIMainMissionTypeNativeAdPin : MonoBehaviour
{
    [SerializeField]
    Text _verndorName;

    [SerializeField]
    GameObject _mediaView;

    [SerializeField]
    Button _callToActionButton;

    [SerializeField]
    Text _callToActionText;

    [SerializeField]
    AdChoices _adChoices;

    [SerializeField]
    string _nativePlacementId;

    NativeAd _nativeAd;
    private void OnEnable()
    {
        LoadAd();
    }

    void LoadAd()
    {
        // An earlier ad object is disposed before a new one replaces it, so repeated enables do
        // not stack live ads.
        if (_nativeAd != null)
        {
            _nativeAd.Dispose();
        }

        _nativeAd = new NativeAd(_nativePlacementId);
        _nativeAd.RegisterGameObject(this.gameObject);
        _nativeAd.NativeAdDidLoad = () =>
        {
            // Interaction is only registered after loading, when the ad is ready to receive clicks
            // on these two areas.
            _nativeAd.RegisterGameObjectsForInteraction(_mediaView.transform as RectTransform, _callToActionButton.transform as RectTransform);

            Debug.Log("Native Ad Loaded");
            _adChoices.SetAd(_nativeAd);

            _verndorName.text = _nativeAd.AdvertiserName;
            _callToActionText.text = _nativeAd.CallToAction;
        };

        // The remaining callbacks only write log lines.
        _nativeAd.NativeAdDidDownloadMedia = () =>
        {
            Log("Native ad media downloaded");
        };

        _nativeAd.NativeAdDidFailWithError = (error) =>
        {
            Log("Native ad failed to load with error: " + error);
        };

        _nativeAd.NativeAdWillLogImpression = () =>
        {
            Log("Native ad logged impression.");
        };

        _nativeAd.NativeAdDidClick = () =>
        {
            Log("Native ad clicked.");
        };

        _nativeAd.LoadAd();
    }

    void Log(string message)
    {
        Debug.Log(message);
    }

    void OnDisable()
    {
        if (_nativeAd)
        {
            _nativeAd.Dispose();
        }
    }

}
