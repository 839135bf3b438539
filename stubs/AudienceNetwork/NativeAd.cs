// Stand-in for the Audience Network SDK's native ads: an ad loads only when a test's own call loads it (with the texts that the test gives) or fails it; a click is a test's call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AudienceNetwork
{
    public abstract class NativeAdBase : IDisposable
    {
        static readonly List<NativeAdBase> Pending = new List<NativeAdBase>();
        static readonly List<NativeAdBase> Live = new List<NativeAdBase>();

        readonly List<Transform> _clickables = new List<Transform>();
        bool _disposed;

        public string PlacementId { get; private set; }
        public string AdvertiserName { get; private set; }
        public string SocialContext { get; private set; }
        public string Body { get; private set; }
        public string CallToAction { get; private set; }
        public string SponsoredTranslation { get; private set; }

        public Action NativeAdDidLoad;
        public Action<string> NativeAdDidFailWithError;
        public Action NativeAdDidClick;
        public Action NativeAdDidFinishHandlingClick;
        public Action NativeAdDidDownloadMedia;
        public Action NativeAdWillLogImpression;

        protected NativeAdBase(string placementId)
        {
            PlacementId = placementId;
            Live.Add(this);
        }

        public static implicit operator bool(NativeAdBase ad) { return !ReferenceEquals(ad, null) && !ad._disposed; }

        public void RegisterGameObject(GameObject gameObject) { }

        public void RegisterGameObjectsForInteraction(params Component[] clickables)
        {
            _clickables.AddRange(clickables.Where(c => c != null).Select(c => c.transform));
        }

        public void LoadAd()
        {
            if (_disposed) return;
            Pending.Remove(this);
            Pending.Add(this);
        }

        public void Dispose()
        {
            _disposed = true;
            Pending.Remove(this);
            Live.Remove(this);
        }

        /// <summary>Loads every ad that waits for one, with these texts.</summary>
        internal static void LoadPending(string advertiserName, string socialContext = "", string body = "", string callToAction = "")
        {
            foreach (var ad in Pending.ToArray())
            {
                Pending.Remove(ad);
                ad.AdvertiserName = advertiserName;
                ad.SocialContext = socialContext;
                ad.Body = body;
                ad.CallToAction = callToAction;
                ad.SponsoredTranslation = "Sponsored";
                ad.NativeAdDidLoad?.Invoke();
            }
        }

        /// <summary>Fails every ad that waits for one.</summary>
        internal static void FailPending(string error)
        {
            foreach (var ad in Pending.ToArray())
            {
                Pending.Remove(ad);
                ad.NativeAdDidFailWithError?.Invoke(error);
            }
        }

        /// <summary>The player taps the view: the live ad registered for it handles the click.</summary>
        internal static void Click(Component tapped)
        {
            foreach (var ad in Live.Where(a => a._clickables.Contains(tapped.transform)).ToArray())
            {
                ad.NativeAdDidClick?.Invoke();
                ad.NativeAdDidFinishHandlingClick?.Invoke();
            }
        }

        internal static void Reset()
        {
            Pending.Clear();
            Live.Clear();
        }
    }

    public sealed class NativeAd : NativeAdBase
    {
        public NativeAd(string placementId) : base(placementId) { }
    }

    public sealed class NativeBannerAd : NativeAdBase
    {
        public NativeBannerAd(string placementId) : base(placementId) { }
    }

    /// <summary>The AdChoices view of a native ad: it keeps the ad that it belongs to.</summary>
    public class AdChoices : MonoBehaviour
    {
        public NativeAdBase Ad { get; private set; }

        public void SetAd(NativeAdBase nativeAd) { Ad = nativeAd; }
    }
}
