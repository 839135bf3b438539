/*
 * Checks App.Ads through the engine loop. Each test starts the game, completes the pending ad
 * loads with AppLovin.CompleteLoads, and runs frames with EngineLoop.Frame or Run so that results
 * posted back reach the game. The video test follows one rewarded video from not loaded, to shown,
 * to the next load. The interstitial tests count shows and read the paying flag back after a save
 * and a restart. The last test sends raw event strings to the receiver object by SendMessage.
 * Before each restart, EngineLoop is reset and the service's PayingUser is cleared, so later
 * assertions check what was read back rather than what stayed in memory.
 */
using System.Collections.Generic;
using System.IO;
using Ads;
using AudienceNetwork;
using Framework;
using Sniper.UI.Menus;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Sniper.Tests
{
    /// <summary>App.Ads: rewarded videos and interstitials from AppLovin, the AppLovin receiver.</summary>
    public class AdsTests : EngineTest
    {
        /// <summary>
        /// Finds the scene's Music object and returns its AudioSource; the video test watches it
        /// pause and resume.
        /// </summary>
        static AudioSource MenuMusic()
        {
            return Object.FindObjectOfType<Music>().GetComponent<AudioSource>();
        }

        [Fact]
        public void AVideoPlaysOnceLoadedWithTheMenuMusicPausedUntilItsResultAndTheNextIsAskedFor()
        {
            StartGame();
            var results = new List<bool>();
            // Nothing is loaded yet. Asking anyway hands false to the callback at once, as the
            // next assertion shows.
            Assert.False(App.Ads.CanShowIncentivizedVideo);
            App.Ads.ShowIncentivizedVideo(Video.VideoLocation.Home, results.Add);
            Assert.Equal(new[] { false }, results);

            // A successful load only becomes visible to the game after one frame has run.
            AppLovin.CompleteLoads(true);
            EngineLoop.Frame(0.1f);
            Assert.True(App.Ads.CanShowIncentivizedVideo);
            App.Ads.ShowIncentivizedVideo(Video.VideoLocation.Home, results.Add);
            // Right after the show the music is paused and no result has arrived yet. The true
            // result comes on the next frame, and the music plays again then.
            Assert.False(MenuMusic().isPlaying);
            Assert.Single(results);
            EngineLoop.Frame(0.1f);
            Assert.Equal(new[] { false, true }, results);
            Assert.True(MenuMusic().isPlaying);

            // The shown video was used up, so another load must complete before the next one can
            // be shown.
            Assert.False(App.Ads.CanShowIncentivizedVideo);
            AppLovin.CompleteLoads(true);
            // An early close by the player makes the third result false, even though the video was
            // loaded.
            AppLovin.VideoResult = "USERCLOSEDEARLY";
            App.Ads.ShowIncentivizedVideo(Video.VideoLocation.Shop, results.Add);
            EngineLoop.Frame(0.1f);
            Assert.Equal(new[] { false, true, false }, results);

            // OnWatchedVideo raises WatchedVideo once per call.
            int watched = 0;
            App.Ads.WatchedVideo += () => watched++;
            App.Ads.OnWatchedVideo();
            Assert.Equal(1, watched);
        }

        [Fact]
        public void AnInterstitialShownAtTheHubIsCountedAndKeptAfterARestartButNotForAPayingUser()
        {
            StartGame();
            // With no interstitial loaded, nothing is shown and the counter stays at 0.
            Assert.False(App.Ads.TryShowInterstitial(Interstitial.Location.HUB));
            Assert.Equal(0, App.Ads.InterstitialShowedTimes);

            AppLovin.CompleteLoads(true);
            EngineLoop.Frame(0.1f);
            Assert.True(App.Ads.TryShowInterstitial(Interstitial.Location.HUB));
            Assert.Equal(1, App.Ads.InterstitialShowedTimes);
            EngineLoop.Frame(0.1f);
            // With the default config, one interstitial is not enough for the no-ads banner. A
            // remote config with InterstitialsBeforeNoAds set to 1 makes the same count enough,
            // and it is read without a restart.
            Assert.False(App.Ads.CanShowNoAdBanner());
            File.WriteAllText(Path.Combine(DataPath, "remote-config.json"), "{\"Ads\":{\"InterstitialsBeforeNoAds\":1}}");
            Assert.True(App.Ads.CanShowNoAdBanner());

            // App.Restart(0) followed by half a second of frames keeps the counter at 1.
            App.Restart(0);
            EngineLoop.Run(0.5f);
            Assert.Equal(1, App.Ads.InterstitialShowedTimes);

            // Once PayingUser has been true, setting it back to false still leaves the banner
            // unavailable.
            App.Ads.PayingUser = true;
            App.Ads.PayingUser = false;
            Assert.False(App.Ads.CanShowNoAdBanner());
            App.SaveGame();
            EngineLoop.Reset();
            // The service's flag is cleared before the new start, so the true read below comes
            // from the save, even though the flag was last set to false.
            TelneDor.Services.Ads.PayingUser = false;
            StartGame();
            Assert.True(App.Ads.PayingUser);
            AppLovin.CompleteLoads(true);
            EngineLoop.Frame(0.1f);
            // As a paying user the loaded interstitial is not shown, so the counter read back
            // stays at 1.
            App.Ads.TryShowInterstitial(Interstitial.Location.HUB);
            Assert.Equal(1, App.Ads.InterstitialShowedTimes);
        }

        [Fact]
        public void TheNoAdsPackPaidByIapMakesThePlayerPayingAfterARestartWithNoInterstitialButDeclinedByBillingNot()
        {
            // Loads an interstitial, tries to show it at the HUB and returns the show count. The
            // count therefore tells whether the player was treated as paying.
            System.Func<int> shown = () =>
            {
                AppLovin.CompleteLoads(true);
                EngineLoop.Frame(0.1f);
                App.Ads.TryShowInterstitial(Interstitial.Location.HUB);
                return App.Ads.InterstitialShowedTimes;
            };
            StartGame();
            var go = Inspector.Prefab("NoAdsPopup", typeof(UINoAdsPopup));
            // The popup's buy panel is the card for the Store/NoAdsPack product, built by
            // ShopTests.Card.
            var popup = Inspector.Set(go.GetComponent<UINoAdsPopup>(), "_buyPanel", ShopTests.Card(go.transform, "Store/NoAdsPack"));
            popup.Show();
            // Billing declines this first accept: the player stays non-paying and one interstitial
            // is shown.
            popup.OnAccept();
            EngineLoop.Run(0.5f);
            Assert.False(App.Ads.PayingUser);
            Assert.Equal(1, shown());

            // From here on purchases are paid, so the second accept buys the pack.
            UnityPurchasing.PayPurchases();
            popup.Show();
            popup.OnAccept();
            EngineLoop.Run(0.5f);
            // Quitting, resetting and clearing the service's flag mean the true PayingUser comes
            // from what the purchase saved. The count staying at 1 shows that no further
            // interstitial was shown.
            EngineLoop.Quit();
            EngineLoop.Reset();
            TelneDor.Services.Ads.PayingUser = false;
            StartGame();
            Assert.True(App.Ads.PayingUser);
            Assert.Equal(1, shown());
        }

        [Fact]
        public void TheReceiverTakesATimeoutAnEarlyCloseAndTheApprovedInfoForARejectionAndAnUnknownEventForNone()
        {
            StartGame();
            var received = new List<AppLovinCallbackReceiver.AppLovinEventId>();
            AppLovinCallbackReceiver.EventReceived += received.Add;
            var receiver = GameObject.Find("AppLovinCallbackReceiver");
            foreach (var e in new[] { "REWARDTIMEOUT", "USERCLOSEDEARLY", "REWARDAPPROVEDINFO", "SOMETHINGELSE" })
                receiver.SendMessage("onAppLovinEventReceived", e);
            // The event is static, so the list is unsubscribed to stop it receiving events from
            // later code.
            AppLovinCallbackReceiver.EventReceived -= received.Add;

            var rejected = AppLovinCallbackReceiver.AppLovinEventId.REWARDREJECTED;
            // REWARDTIMEOUT, USERCLOSEDEARLY and REWARDAPPROVEDINFO all become REWARDREJECTED, and
            // the unknown string becomes NONE.
            Assert.Equal(new[] { rejected, rejected, rejected, AppLovinCallbackReceiver.AppLovinEventId.NONE }, received);
        }
    }
}
