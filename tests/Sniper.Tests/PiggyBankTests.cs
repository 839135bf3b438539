/*
 * Tests the piggy bank, whose state is written straight into save.json before StartGame loads it.
 * The card, popup and end-screen helpers wire the serialized fields each view reads, and Shown
 * reads a child's text by path. The tests follow a bank through showing its amount and time left,
 * failing and then succeeding an IAP purchase that pays out hard currency, pulsing while full,
 * reading LAST CHANCE once expired, and counting up from its old amount at the end of a level.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Sniper.UI.Game.GameScreen;
using Store.PiggyBank;
using TelneDor.IAP.Component;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Sniper.Tests.StoreTests;

namespace Sniper.Tests
{
    /// <summary>The piggy bank read from the save: its store card, its popup bought by IAP, the level's end screen.</summary>
    public class PiggyBankTests : EngineTest
    {
        /// <summary>
        /// The date is written in round-trip "o" format with invariant culture, so it reads back
        /// the same under any locale. Only the PiggyBank section is written into save.json.
        /// </summary>
        void SaveBank(int current, int old, DateTime expire)
        {
            File.WriteAllText(Path.Combine(DataPath, "save.json"), "{\"PiggyBank\":{\"CurrentAmount\":" + current + ",\"OldAmount\":" + old
                + ",\"AmountExpireDate\":\"" + expire.ToString("o", CultureInfo.InvariantCulture) + "\"}}");
        }

        /// <summary>
        /// Adds the expire container and its label under window, so a path such as "Expire/Time"
        /// finds the label text.
        /// </summary>
        static void ExpireTime<T>(T window) where T : Component
        {
            var container = Child<Transform>("Expire", window.transform);
            Inspector.Set(window, "_expireTimeContainer", container.gameObject);
            Inspector.Set(window, "_expireTimeLabel", Child<Text>("Time", container));
        }

        /// <summary>
        /// Looks up a text by hierarchy path from the window; a wrong path throws here rather than
        /// passing as a wrong value.
        /// </summary>
        static string Shown(Component window, string path)
        {
            return window.transform.Find(path).GetComponent<Text>().text;
        }

        /// <summary>
        /// The buy panel comes from the store tests' helper. The red full color is what the
        /// full-bank pulse is checked against.
        /// </summary>
        static UIPiggyBankCard Card()
        {
            var card = Inspector.Prefab("PiggyBankCard", typeof(UIPiggyBankCard)).GetComponent<UIPiggyBankCard>();
            Inspector.Set(card, "_buyPanel", BuyPanel(card.transform));
            ExpireTime(card);
            Inspector.Set(card, "_clock", Child<Transform>("Clock", card.transform).gameObject);
            Inspector.Set(card, "_piggyIsFullAnimator", Child<Image>("Pig", card.transform));
            Inspector.Set(card, "_fullColor", Color.red);
            Inspector.Set(card, "_piggyNum", Child<Text>("Amount", card.transform));
            card.gameObject.SetActive(true);
            return card;
        }

        static UIPiggyBankPopup Popup()
        {
            var popup = Inspector.Prefab("PiggyBankPopup", typeof(UIPiggyBankPopup)).GetComponent<UIPiggyBankPopup>();
            Inspector.Set(popup, "_amountLabel", Child<Text>("Amount", popup.transform));
            ExpireTime(popup);
            Inspector.Set(popup, "_piggyTitleLabel", Child<Text>("Title", popup.transform));
            Inspector.Set(popup, "_piggyIsFullAnimator", Child<Image>("Pig", popup.transform));
            // The percent format takes the fill percentage as its only argument.
            Inspector.Set(popup, "_openPiggyPercent", "{0}%");
            Inspector.Set(popup, "_openPercentText", Child<Text>("Percent", popup.transform));
            return popup;
        }

        [Fact]
        public void ABankOf150Of300ShowsOnItsCardAndPopupAndBreaksIntoHardCurrencyOncePaid()
        {
            // 150 of a capacity of 300 gives the fill ratio of 0.5 reported below. Expiry is 2
            // days 30 minutes away, which the card shows as whole days, "2d".
            SaveBank(150, 100, DateTime.UtcNow.AddDays(2).AddMinutes(30));
            StartGame();
            var card = Card();
            Assert.Equal("150", Shown(card, "Amount"));
            Assert.Equal("2d", Shown(card, "Expire/Time"));
            Assert.True(card.transform.Find("Clock").gameObject.activeSelf);
            var popup = Popup();
            popup.Show();
            EngineLoop.Run(0.5f);
            Assert.Equal("+150", Shown(popup, "Amount"));
            Assert.Equal("Piggy bank", Shown(popup, "Title"));
            int hard = App.User.HardCurrency;

            // The first purchase is left unpaid, so it fails: the popup stays open and no currency
            // is added.
            popup.GetComponent<BuyItemIap>().Buy();
            EngineLoop.Run(0.5f);
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal(hard, App.User.HardCurrency);

            // Once purchases are paid, buying adds the full 150 to hard currency, empties the
            // bank, counts one break, hides the card and logs the break as a Facebook app event.
            UnityPurchasing.PayPurchases();
            popup.GetComponent<BuyItemIap>().Buy();
            EngineLoop.Run(0.5f);
            Assert.Equal(hard + 150, App.User.HardCurrency);
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal(0, App.PiggyBankIndicator.CurrentAmount);
            Assert.Equal(1, App.PiggyBankIndicator.TimesBroken);
            Assert.False(card.gameObject.activeSelf);
            var broke = FB.AppEvents.Single(e => e.Key == "BrokePiggyBank").Value;
            Assert.Equal("AmountAwarded=150 FillRatio=0.5 TimesBroken=1", string.Join(" ", broke.Select(p => p.Key + "=" + p.Value)));
        }

        [Fact]
        public void AFullBankPulsesInRealTimeAndPastItsExpiryReadsLastChance()
        {
            // A full bank whose expiry passed a minute ago shows LAST CHANCE in place of the time
            // and hides the clock.
            SaveBank(300, 250, DateTime.UtcNow.AddMinutes(-1));
            StartGame();
            var card = Card();
            var pig = card.transform.Find("Pig").GetComponent<Image>();
            Assert.Equal("LAST CHANCE", Shown(card, "Expire/Time"));
            Assert.False(card.transform.Find("Clock").gameObject.activeSelf);

            // With timeScale at 0 the pulse still advances, so it runs on unscaled time: red at
            // 0.5 s, and the green channel back to 1 at 1 s.
            Time.timeScale = 0f;
            EngineLoop.Run(0.5f);
            Assert.Equal(Color.red, pig.color);
            EngineLoop.Run(0.5f);
            Assert.Equal(1f, pig.color.g, 3);
        }

        /// <summary>
        /// Activates the end screen through CheckAndShow and runs one short frame, so the tests see
        /// its first shown amount.
        /// </summary>
        UIPiggyBankEndScreen EndScreen()
        {
            var screen = Inspector.Prefab("PiggyBankEndScreen", typeof(UIPiggyBankEndScreen)).GetComponent<UIPiggyBankEndScreen>();
            Inspector.Set(screen, "_amountLabel", Child<UIAnimatedNumericalText>("Amount", screen.transform));
            Inspector.Set(screen, "_pigEatGoldAnimation", Child<Animator>("Pig", screen.transform));
            ExpireTime(screen);
            screen.CheckAndShow();
            EngineLoop.Frame(0.02f);
            return screen;
        }

        [Fact]
        public void TheLevelsEndShowsTheBankCountingUpFromItsOldAmountAndStaysClosedWithNothingGained()
        {
            // Old 100 and current 150 mean 50 gained this level. Expiry 1 hour 30 seconds away
            // shows as "1h".
            SaveBank(150, 100, DateTime.UtcNow.AddHours(1).AddSeconds(30));
            StartGame();
            var screen = EndScreen();
            Assert.True(screen.gameObject.activeSelf);
            Assert.Equal("100", Shown(screen, "Amount"));
            Assert.Equal("1h", Shown(screen, "Expire/Time"));
            // Counting runs from 100 toward 150: after 1 s the value lies strictly between them
            // and the pig animation has started; by 2.2 s it reaches 150.
            EngineLoop.Run(1f);
            Assert.InRange(int.Parse(Shown(screen, "Amount")), 101, 149);
            Assert.True(screen.transform.Find("Pig").GetComponent<Animator>().GetBool("Start"));
            EngineLoop.Run(1.2f);
            Assert.Equal("150", Shown(screen, "Amount"));

            EngineLoop.Reset();
            // Old equal to current means nothing was gained, so CheckAndShow leaves the screen
            // inactive.
            SaveBank(150, 150, DateTime.UtcNow.AddHours(1));
            StartGame();
            Assert.False(EndScreen().gameObject.activeSelf);
        }
    }
}
