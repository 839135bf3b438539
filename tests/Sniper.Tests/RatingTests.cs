/*
 * Tests the rating prompt. AppRater.AskForRating decides from a level number whether to ask, and
 * when it does, the popup under the window-manager canvas shows. A star click then picks one of
 * two paths: opening the store page or writing a feedback mail. Popup() wires the popup's
 * serialized fields through Inspector and keeps the stars and both buttons in fields so tests can
 * click them and check what is visible. The last test covers being offline and a remote config
 * file in persistentDataPath that moves the minimum level or turns the prompt off.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Sniper.UI.Menus;
using TelneDor.Menu;
using TelneDor.Misc;
using UnityEngine;
using Xunit;

namespace Sniper.Tests
{
    public class RatingTests : EngineTest
    {
        /// <summary>
        /// Filled by Popup(); index 0 is the one-star object, so _stars[3] stands for four stars.
        /// </summary>
        GameObject[] _stars;
        GameObject _rate, _write;

        /// <summary>The menus' popup canvas with the rating popup, hidden, as the scene holds it.</summary>
        UIRatingPopup Popup()
        {
            // The popup is parented under a canvas carrying UIWindowManager, as the scene holds
            // it; it stays inactive until an ask shows it.
            var canvas = new GameObject("Popups", typeof(UIWindowManager));
            var go = Inspector.Prefab("RatingPopup", typeof(UIRatingPopup));
            go.transform.SetParent(canvas.transform);
            // Star objects are named "1" to "5" in order.
            _stars = Enumerable.Range(1, 5).Select(i => new GameObject(i.ToString())).ToArray();
            _rate = new GameObject("Rate");
            _write = new GameObject("Write");
            var popup = go.GetComponent<UIRatingPopup>();
            Inspector.Set(popup, "_stars", _stars);
            Inspector.Set(popup, "_buttonParent", new GameObject("Buttons"));
            Inspector.Set(popup, "_btnRate", _rate);
            Inspector.Set(popup, "_btnWrite", _write);
            return popup;
        }

        [Fact]
        public void ThePromptShowsOnceFromLevelFiveAndFourStarsOpenTheStore()
        {
            var popup = Popup();
            int dismissed = 0;
            System.Action onDismissed = () => dismissed++;
            AppRater.OnPupupDismissed += onDismissed;
            try
            {
                // Level 4 is below the prompt's level, so no ask happens and the popup is still
                // hidden after a frame.
                Assert.False(AppRater.AskForRating(4));
                EngineLoop.Frame(0.1f);
                Assert.False(popup.gameObject.activeSelf);

                // Level 5 asks; the popup becomes active only after a frame has run.
                Assert.True(AppRater.AskForRating(5));
                EngineLoop.Frame(0.1f);
                Assert.True(popup.gameObject.activeSelf);
                // A second ask while the first is pending returns false, so the prompt shows once.
                Assert.False(AppRater.AskForRating(6));

                // Clicking the fourth star lights stars one to four and, at four stars, shows the
                // rate button and hides the write button.
                popup.OnStarClicked(_stars[3]);
                Assert.Equal(new[] { true, true, true, true, false }, _stars.Select(s => s.activeSelf));
                Assert.True(_rate.activeSelf);
                Assert.False(_write.activeSelf);
                popup.OnRateClicked();
                // Half a second lets the popup's closing run to its end, so the dismissed event is
                // counted exactly once and HasRated is set.
                EngineLoop.Run(0.5f);

                Assert.Equal("market://details?id=com.melvelin.sniper", Application.LastOpenedURL);
                Assert.False(popup.gameObject.activeSelf);
                Assert.Equal(1, dismissed);
                Assert.True(AppRater.HasRated);
            }
            finally
            {
                // The event is static, so the handler is removed in finally to keep it from
                // counting in later tests.
                AppRater.OnPupupDismissed -= onDismissed;
            }
        }

        [Fact]
        public void FewerStarsOpenTheFeedbackMail()
        {
            var popup = Popup();
            // Each test starts from fresh engine state, so level 7 asks here even though another
            // test already asked.
            Assert.True(AppRater.AskForRating(7));
            EngineLoop.Frame(0.1f);

            // Three stars is below the review threshold, so the write button shows and rate clicks
            // go to the mail path.
            popup.OnStarClicked(_stars[2]);
            Assert.False(_rate.activeSelf);
            Assert.True(_write.activeSelf);
            popup.OnRateClicked();

            // GetConfig is private and static, so reflection reads the config's Subject field; the
            // expected mail link then escapes it with Uri.EscapeDataString, matching whatever
            // subject the config holds.
            var config = typeof(AppRater).GetMethod("GetConfig", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            var subject = (string)config.GetType().GetField("Subject").GetValue(config);
            Assert.Equal("mailto:feedback%40example.com?subject=" + System.Uri.EscapeDataString(subject) + "&body=", Application.LastOpenedURL);
        }

        [Fact]
        public void OfflineTheAskIsKeptForLaterAndTheRemoteConfigCanMoveOrTurnOffThePrompt()
        {
            Popup();
            // Offline, level 5 does not ask. Reachability is restored in finally because it is
            // static engine state.
            Application.internetReachability = NetworkReachability.NotReachable;
            try
            {
                Assert.False(AppRater.AskForRating(5));
            }
            finally
            {
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
            // The offline ask is not recorded as asked, so a later online ask can still show the
            // prompt.
            Assert.False(AppRater.AskedForRating);

            var config = Path.Combine(Application.persistentDataPath, TelneDor.Services.RemoteConfig.FileName);
            // The remote config raises the minimum level to 10 and the stars needed to 5: level 9
            // is refused, level 10 asks, and the star threshold reads back as 5.
            File.WriteAllText(config, "{\"AppRate\": {\"MinimumLevelNumber\": 10, \"NumberOfStarToAcceptReview\": 5}}");
            Assert.False(AppRater.AskForRating(9));
            Assert.Equal(5, AppRater.NumberOfStarToAcceptReview);
            Assert.True(AppRater.AskForRating(10));

            // Clearing PlayerPrefs drops the stored "already asked" state, so the next refusal at
            // level 10 comes from Enabled being false.
            PlayerPrefs.DeleteAll();
            File.WriteAllText(config, "{\"AppRate\": {\"Enabled\": false}}");
            Assert.False(AppRater.AskForRating(10));
        }
    }
}
