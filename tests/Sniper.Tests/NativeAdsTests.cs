/*
 * Tests native ad display against a stubbed ad library. NativeAdBase.LoadPending and FailPending
 * settle whichever ad requests are outstanding at that moment, and EngineLoop moves game time
 * forward. The helpers build zones and providers with every serialized field wired by name. Each
 * test then drives one path: a banner slot's show, rotate, click and free cycle; how the provider
 * splits ads among zones; the retry waits after failed loads; and the mission pin's load and
 * dispose, tied to enabling and disabling it.
 */
using AudienceNetwork;
using TelneDor.Services.AdsModule;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sniper.Tests
{
    /// <summary>Audience Network's native ads: App's banner slots with UINativeBanner, the scene's native provider, the mission pin.</summary>
    public class NativeAdsTests : EngineTest
    {
        /// <summary>
        /// Creates a child under parent that carries a RectTransform and a T, and returns the T, so
        /// each serialized UI field gets a real component in the hierarchy.
        /// </summary>
        static T Child<T>(string name, Transform parent) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform), typeof(T));
            go.transform.SetParent(parent);
            return go.GetComponent<T>();
        }

        /// <summary>
        /// Builds a zone with every rect and text field filled by a named child, so code that
        /// writes ad texts or hides single texts never meets an empty field; the zone's own object
        /// is never activated here.
        /// </summary>
        static UINativeZone Zone(string name)
        {
            var zone = Inspector.Prefab(name, typeof(UINativeZone)).GetComponent<UINativeZone>();
            foreach (var rect in new[] { "_mediaView", "_ctaButton", "_iconView" })
                Inspector.Set(zone, rect, Child<RectTransform>(rect, zone.transform));
            foreach (var text in new[] { "_advertiserName", "_body", "_callTOAction", "_sponsored", "_socialContext" })
                Inspector.Set(zone, text, Child<Text>(text, zone.transform));
            Inspector.Set(zone, "_adchoices", Child<AdChoices>("AdChoices", zone.transform));
            return zone;
        }

        /// <summary>
        /// Each name serves as both the placement's name and its id, so Provider("A", "B") yields
        /// two placements. Inspector.Set returns its target, which lets the two sets chain on one
        /// new Placement.
        /// </summary>
        static AudienceNetworkNativeProvider Provider(params string[] placements)
        {
            var go = Inspector.Prefab("NativeProvider", typeof(AudienceNetworkNativeProvider));
            var provider = go.GetComponent<AudienceNetworkNativeProvider>();
            Inspector.Set(provider, "_placementIds", System.Array.ConvertAll(placements, p => Inspector.Set(Inspector.Set(new Placement(), "_name", p), "_id", p)));
            // The placements are set before the object is activated, and one frame then runs, so
            // whatever the provider does on start already sees them and its first requests are
            // pending.
            go.SetActive(true);
            EngineLoop.Frame(0.1f);
            return provider;
        }

        /// <summary>
        /// The banner's rotation period is one second, so texts switch between 0.8 s and 1.3 s
        /// after the ad loads.
        /// </summary>
        [Fact]
        public void ABannerShowsItsZoneOnceAnAdLoadsRotatesItsTextsHidesOnAClickAndFreesItsSlotWhenDestroyed()
        {
            StartGame();
            var zone = Zone("Zone");
            var banner = Inspector.Prefab("Banner", typeof(UINativeBanner)).GetComponent<UINativeBanner>();
            Inspector.Set(banner, "_nativeZone", zone);
            Inspector.Set(banner, "_duration", 1f);
            banner.gameObject.SetActive(true);
            EngineLoop.Frame(0.1f);
            // With no ad loaded yet, the banner keeps its zone hidden.
            Assert.False(zone.gameObject.activeSelf);

            NativeAdBase.LoadPending("Advertiser", "Friends play it", "Body", "Install");
            Assert.True(zone.gameObject.activeSelf);
            Assert.Equal("Advertiser", zone.AdvertiserName.text);
            Assert.Equal("Install", zone.CallToAction.text);
            // The banner's slot has taken the ad, so the shared banner source reports nothing
            // spare.
            Assert.False(App.NativeBannerAd.IsReady);
            // At 0.8 s into the one-second period, the first text (the advertiser) still shows; at
            // 1.3 s the rotation has moved on to the social context.
            EngineLoop.Run(0.8f);
            Assert.True(zone.AdvertiserName.gameObject.activeSelf);
            EngineLoop.Run(0.5f);
            Assert.False(zone.AdvertiserName.gameObject.activeSelf);
            Assert.True(zone.SocialContext.gameObject.activeSelf);

            // A click on the call-to-action rect hides the zone, and the next load refills the
            // same zone with a fresh ad.
            NativeAdBase.Click(zone.CTARectTransform);
            Assert.False(zone.gameObject.activeSelf);
            NativeAdBase.LoadPending("Another");
            Assert.True(zone.gameObject.activeSelf);
            Assert.Equal("Another", zone.AdvertiserName.text);

            // Destroying the banner hides its zone and releases its slot, so the next loaded ad
            // stays unclaimed and IsReady turns true.
            Object.Destroy(banner.gameObject);
            EngineLoop.Frame(0.1f);
            Assert.False(zone.gameObject.activeSelf);
            NativeAdBase.LoadPending("Third");
            Assert.True(App.NativeBannerAd.IsReady);
        }

        /// <summary>
        /// Two placements serve three zones, so the third Show fails until a zone gives its ad
        /// back.
        /// </summary>
        [Fact]
        public void TheNativeProviderGivesEachZoneItsOwnAdAndReloadsTheOneAZoneFrees()
        {
            StartGame();
            var provider = Provider("A", "B");
            var zones = new[] { Zone("Zone1"), Zone("Zone2"), Zone("Zone3") };
            NativeAdBase.LoadPending("Ad");

            Assert.True(provider.Show(zones[0]));
            Assert.True(provider.Show(zones[1]));
            Assert.False(provider.Show(zones[2]));
            // Each zone holds a distinct ad object, not one shared instance.
            Assert.NotSame(zones[0].AdChoices.Ad, zones[1].AdChoices.Ad);

            provider.DestroyNative(zones[0]);
            // Ad is a Unity object, so Assert.False checks that the freed zone's ad was destroyed.
            Assert.False(zones[0].AdChoices.Ad);
            // Only the freed placement has reloaded, so its new ad goes to the waiting third zone.
            NativeAdBase.LoadPending("New");
            Assert.True(provider.Show(zones[2]));
            Assert.Equal("New", zones[2].AdvertiserName.text);
        }

        /// <summary>
        /// Both the provider and the banner source fail at first. At 29 s no retry has been
        /// requested yet, so the load settles nothing; at 31 s the retry is pending and fails
        /// again.
        /// </summary>
        [Fact]
        public void AFailedLoadRetriesAfterThirtySecondsThenSixtyAndASuccessResetsTheWaitWhileABannerSlotWaitsThirty()
        {
            StartGame();
            var provider = Provider("A");
            var banners = App.NativeBannerAd;

            NativeAdBase.FailPending("no fill");
            EngineLoop.Run(29f, 0.5f);
            NativeAdBase.LoadPending("Ad");
            Assert.False(provider.IsReady || banners.IsReady);
            EngineLoop.Run(2f, 0.5f);
            NativeAdBase.FailPending("no fill");

            // After the second failure the banner waits 30 s again, so it is ready at 31 s, while
            // the provider's wait has grown to 60 s; only at 31 + 30 = 61 s does its retry load.
            EngineLoop.Run(31f, 0.5f);
            NativeAdBase.LoadPending("Ad");
            Assert.True(banners.IsReady);
            Assert.False(provider.IsReady);
            EngineLoop.Run(30f, 0.5f);
            NativeAdBase.LoadPending("Ad");
            Assert.True(provider.IsReady);

            // A successful load resets the provider's wait, so after showing and freeing a zone,
            // one failure is retried within 31 s.
            var zone = Zone("Zone");
            provider.Show(zone);
            provider.DestroyNative(zone);
            NativeAdBase.FailPending("no fill");
            EngineLoop.Run(31f, 0.5f);
            NativeAdBase.LoadPending("Ad");
            Assert.True(provider.IsReady);
        }

        /// <summary>
        /// The pin starts its placement's load on enable, fills the vendor and call-to-action texts
        /// from the loaded ad, and tags AdChoices with its placement id.
        /// </summary>
        [Fact]
        public void TheMissionAdPinLoadsItsPlacementsAdWhenEnabledFillsItsTextsAndDisposesItWhenDisabled()
        {
            StartGame();
            var pin = Inspector.Prefab("NativeAdPin", typeof(UIMainMissionTypeNativeAdPin)).GetComponent<UIMainMissionTypeNativeAdPin>();
            var vendor = Child<Text>("Vendor", pin.transform);
            var callToAction = Child<Text>("CallToAction", pin.transform);
            var adChoices = Child<AdChoices>("AdChoices", pin.transform);
            Inspector.Set(pin, "_verndorName", vendor);
            Inspector.Set(pin, "_callToActionText", callToAction);
            Inspector.Set(pin, "_adChoices", adChoices);
            Inspector.Set(pin, "_mediaView", Child<RectTransform>("Media", pin.transform).gameObject);
            Inspector.Set(pin, "_callToActionButton", Child<Button>("Button", pin.transform));
            Inspector.Set(pin, "_nativePlacementId", "mission-native");

            pin.gameObject.SetActive(true);
            NativeAdBase.LoadPending("Vendor", "", "", "Play now");
            Assert.Equal("Vendor", vendor.text);
            Assert.Equal("Play now", callToAction.text);
            Assert.Equal("mission-native", adChoices.Ad.PlacementId);

            // Disabling the pin destroys its ad, which the Unity object check below catches.
            pin.gameObject.SetActive(false);
            Assert.False(adChoices.Ad);
        }
    }
}
