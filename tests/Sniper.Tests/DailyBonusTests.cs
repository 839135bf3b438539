/*
 * Builds the menus' daily bonus popup by hand, wiring seven day cards, a gift popup and a weapon
 * thanks popup into it through Inspector, then drives it against a save file written before the
 * game starts. SaveDay writes a save holding a chosen day with the last collect a day back, and
 * DayPasses moves that stored date back one more day between restarts. Menus.Shown reads each card
 * back as one string of day label, active prize, amount and active state, so a test compares whole
 * rows. Tests write the save before StartGame and build Menus after it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using DG.Tweening;
using Sniper.UI.Menus;
using TelneDor.Core;
using TelneDor.Services.Wheel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sniper.Tests
{
    /// <summary>The daily bonus popup with its seven cards as the menus scene holds it, the gift and weapon thanks it opens, its days read from the save.</summary>
    public class DailyBonusTests : EngineTest
    {
        /// <summary>
        /// Prize child names on each card; Shown uses Single, so exactly one of them must be active
        /// per card or it throws.
        /// </summary>
        static readonly string[] Prizes = { "_softPrize", "_hardPrize", "_weaponPrize" };
        /// <summary>
        /// State child names; as with prizes, exactly one must be active per card.
        /// </summary>
        static readonly string[] States = { "_collected", "_collect", "_next", "_later" };

        /// <summary>
        /// Adds a named child under parent and returns its T; GetComponent is tried first because a
        /// new GameObject already carries a Transform, so Child&lt;Transform&gt; returns that one
        /// instead of adding a second.
        /// </summary>
        internal static T Child<T>(Component parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>
        /// A gift popup whose cell template has only the coin and diamond icons and a count label,
        /// which is all Gift reads back.
        /// </summary>
        internal static UIGiftConfirmationPopup GiftPopup()
        {
            var gift = Inspector.Prefab("GiftPopup", typeof(UIGiftConfirmationPopup)).GetComponent<UIGiftConfirmationPopup>();
            var cell = Child<UIGiftConfirmationCell>(gift, "Cell");
            foreach (var icon in new[] { "_iconCoin", "_iconDiamonds" }) Inspector.Set(cell, icon, Child<Transform>(cell, icon).gameObject);
            Inspector.Set(cell, "_attachmentCount", Child<Text>(cell, "Count"));
            return Inspector.Set(gift, "_cellTemplate", cell);
        }

        /// <summary>"_iconCoin 500": the gift's cell.</summary>
        internal static string Gift(UIGiftConfirmationPopup gift)
        {
            // Single throws unless the popup instantiated exactly one cell.
            var cell = gift.GetComponentsInChildren<UIGiftConfirmationCell>().Single().transform;
            // Only two icons exist here, so an inactive coin icon is read as diamonds.
            return (cell.Find("_iconCoin").gameObject.activeSelf ? "_iconCoin " : "_iconDiamonds ") + cell.Find("Count").GetComponent<Text>().text;
        }

        /// <summary>The save's date moved back a day, as a day passing would.</summary>
        internal static void DayPasses(string dataPath, string part, string tag)
        {
            var path = Path.Combine(dataPath, App.SaveFileName);
            var save = JsonNode.Parse(File.ReadAllText(path));
            // RoundtripKind keeps the kind the "o" format recorded, so a UTC date is parsed as UTC
            // and stays UTC when written back.
            var date = DateTime.Parse((string)save[part][tag], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            // One day earlier makes the game see the last collect as yesterday, which opens the
            // next card after a restart.
            save[part][tag] = date.AddDays(-1).ToString("o", CultureInfo.InvariantCulture);
            File.WriteAllText(path, save.ToJsonString());
        }

        /// <summary>
        /// Replaces the whole save with only a DailyBonus part: CurrentDay counts days already
        /// collected, and the collect date a day ago in UTC makes the next one due. SaveDay(2)
        /// shows cards 1 and 2 collected and card 3 collectable, as the first test asserts.
        /// </summary>
        void SaveDay(int day)
        {
            File.WriteAllText(Path.Combine(DataPath, App.SaveFileName), "{\"DailyBonus\":{\"CurrentDay\":" + day + ",\"LastCollectDate\":\""
                + DateTime.UtcNow.AddDays(-1).ToString("o", CultureInfo.InvariantCulture) + "\"}}");
        }

        /// <summary>The menus scene: the daily bonus popup with its cards, the gift popup and the weapon thanks it opens, the menus' control.</summary>
        class Menus
        {
            /// <summary>
            /// Field initializers run before the constructor body, so Popup exists when Card
            /// parents the day cards to it.
            /// </summary>
            public readonly UIControl Control = new GameObject("Menus").AddComponent<UIControl>();
            public readonly UIDailyBonusPopup Popup = Inspector.Prefab("DailyBonusPopup", typeof(UIDailyBonusPopup)).GetComponent<UIDailyBonusPopup>();
            public readonly UIDailyBonusCard[] Cards;
            public readonly UIGiftConfirmationPopup Gift = GiftPopup();
            public readonly UIBuyWeaponThanks Thanks = Inspector.Prefab("BuyWeaponThanks", typeof(UIBuyWeaponThanks)).GetComponent<UIBuyWeaponThanks>();

            public Menus()
            {
                // Days 1 to 7 in order, so Cards[0] is day 1 and Shown().Last() is day 7.
                Cards = Enumerable.Range(1, 7).Select(Card).ToArray();
                Inspector.Set(Popup, "_dailyBonusCards", Cards);
                Inspector.Set(Popup, "_giftConfigPopup", Gift);
                Inspector.Set(Popup, "_buyWeaponThanks", Thanks);
                // The thanks popup's title label is the child the weapon test reads as "Title".
                Inspector.Set(Thanks, "_itemTitleLabel", Child<Text>(Thanks, "Title"));
                Inspector.Set(Thanks, "_titleAim", Child<DOTweenAnimation>(Thanks, "TitleAnim"));
                // The 3D view holds a reference back to Thanks as well as its effect and end
                // screen objects.
                var view = Child<Weapon3DView>(Thanks, "3DView");
                Inspector.Set(view, "_weaponThanks", Thanks);
                Inspector.Set(view, "_effectLihua", Child<ParticleSystem>(view, "Effect"));
                Inspector.Set(view, "_uiEndScreen", Child<Transform>(view, "EndScreen").gameObject);
                Inspector.Set(Thanks, "_3dView", view);
                // With the popup set on the control, the menus can open it themselves, which
                // TheMenusOpenOnThePopup relies on.
                Inspector.Set(Control, "_dailyBonusPopup", Popup);
            }

            UIDailyBonusCard Card(int day)
            {
                var card = Child<UIDailyBonusCard>(Popup, "Day" + day);
                // The weapon prize gets an Image so Shown can read its sprite name; every other
                // prize and state child is a bare object only toggled active.
                foreach (var name in Prizes.Concat(States)) Inspector.Set(card, name, (name == "_weaponPrize" ? (Component)Child<Image>(card, name) : Child<Transform>(card, name)).gameObject);
                foreach (var name in new[] { "_dayLabel", "_softAmountLabel", "_hardAmontLabel", "_weaponNameLabel" }) Inspector.Set(card, name, Child<Text>(card, name));
                // With this format key, Shown expects the third card's day label to read "Day 3".
                return Inspector.Set(card, "_dayFormatText", "DailyBonusDay");
            }

            /// <summary>Per card "Day 3 _hardPrize 5 _collect": its day, prize and amount (a weapon's name, icon and amount), state.</summary>
            public string[] Shown()
            {
                return Cards.Select(card =>
                {
                    string Label(string name) => card.transform.Find(name).GetComponent<Text>().text;
                    var prize = Prizes.Single(p => card.transform.Find(p).gameObject.activeSelf);
                    // A weapon card also uses _softAmountLabel for its count, so day 7 reads
                    // "Marksman MarksmanIcon 1"; coin and diamond cards read their own amount
                    // label.
                    var amount = prize == "_weaponPrize" ? Label("_weaponNameLabel") + " " + card.transform.Find(prize).GetComponent<Image>().sprite.name + " " + Label("_softAmountLabel")
                        : Label(prize == "_softPrize" ? "_softAmountLabel" : "_hardAmontLabel");
                    // For example "Day 3 _hardPrize 5 _collect".
                    return Label("_dayLabel") + " " + prize + " " + amount + " " + States.Single(s => card.transform.Find(s).gameObject.activeSelf);
                }).ToArray();
            }
        }

        /// <summary>
        /// Releases Escape and runs half a second so the popup's closing and any payout finish
        /// before asserting.
        /// </summary>
        static void BackKey()
        {
            Input.ReleaseKey(KeyCode.Escape);
            EngineLoop.Run(0.5f);
        }

        [Fact]
        public void OnTheThirdDayTwoCardsAreCollectedTheThirdCollectableTheFourthNextAndTheLastShowsTheWeaponOrLastBonus()
        {
            // Two days collected: cards 1–2 collected, 3 collectable, 4 next, the rest later.
            SaveDay(2);
            StartGame();
            var menus = new Menus();
            menus.Popup.Show();
            Assert.Equal(new[] { "Day 1 _softPrize 500 _collected", "Day 2 _softPrize 1000 _collected", "Day 3 _hardPrize 5 _collect", "Day 4 _softPrize 2000 _next",
                "Day 5 _hardPrize 10 _later", "Day 6 _softPrize 3000 _later", "Day 7 _weaponPrize Marksman MarksmanIcon 1 _later" }, menus.Shown());

            // Hidden first so the second Show rebuilds the cards from the changed bonus.
            menus.Popup.gameObject.SetActive(false);
            // Without a weapon prize the seventh card falls back to 20 diamonds.
            Inspector.Set(App.DailyBonus, "_weaponPrize", null);
            menus.Popup.Show();
            Assert.Equal("Day 7 _hardPrize 20 _later", menus.Shown().Last());
        }

        [Fact]
        public void CollectingACoinDayGivesItsCoinsOnceWithTheGiftAndClosesAndTheBackKeyTheSameDayGivesNothingMore()
        {
            // No save written, so the bonus starts at day 0 and day 1's 500 coins are due.
            StartGame();
            var menus = new Menus();
            long soft = App.User.SoftCurrency;
            menus.Popup.Show();
            menus.Popup.OnCollect();
            EngineLoop.Run(0.5f);
            Assert.Equal(soft + 500, App.User.SoftCurrency);
            Assert.Equal("_iconCoin 500", Gift(menus.Gift));
            Assert.False(menus.Popup.gameObject.activeSelf);

            // Reopened the same day, the back key closes it without paying again and CurrentDay
            // stays 1.
            menus.Popup.Show();
            BackKey();
            Assert.False(menus.Popup.gameObject.activeSelf);
            Assert.Equal(soft + 500, App.User.SoftCurrency);
            Assert.Equal(1, App.DailyBonus.CurrentDay);
        }

        [Fact]
        public void ClosingThePopupWithTheBackKeyStillGivesTheDaysPrize()
        {
            StartGame();
            var menus = new Menus();
            long soft = App.User.SoftCurrency;
            menus.Popup.Show();
            // Closing with Escape instead of collecting still pays day 1 and shows the gift.
            BackKey();
            Assert.False(menus.Popup.gameObject.activeSelf);
            Assert.Equal(soft + 500, App.User.SoftCurrency);
            Assert.Equal("_iconCoin 500", Gift(menus.Gift));
        }

        [Fact]
        public void TheWeaponDayAddsTheWeaponAndShowsItsThanks()
        {
            // Six days collected makes day 7, the weapon day, the one to collect.
            SaveDay(6);
            StartGame();
            var menus = new Menus();
            // The owned count is read before collecting so the assertion can check exactly one was
            // added.
            var weapon = App.DailyBonus.CurrentWeaponPrize;
            int amount = weapon.Amount;
            menus.Popup.Show();
            menus.Popup.OnCollect();
            Assert.Equal(amount + 1, weapon.Amount);
            Assert.True(menus.Thanks.gameObject.activeSelf);
            Assert.Equal("Marksman", menus.Thanks.transform.Find("Title").GetComponent<Text>().text);
            // A weapon prize opens the weapon thanks instead of the gift popup.
            Assert.False(menus.Gift.gameObject.activeSelf);
        }

        [Fact]
        public void ADayLaterTheNextCardIsCollectableAndAfterTheLastTheSequenceStartsOver()
        {
            // Five days collected, so this collect takes day 6 and CanGetPrize is false until a
            // day passes.
            SaveDay(5);
            StartGame();
            var menus = new Menus();
            menus.Popup.Show();
            menus.Popup.OnCollect();
            Assert.False(App.DailyBonus.CanGetPrize);

            DayPasses(DataPath, "DailyBonus", "LastCollectDate");
            // Resetting the loop and starting again reloads the rewritten save; Menus is rebuilt
            // after the restart.
            EngineLoop.Reset();
            StartGame();
            Assert.True(App.DailyBonus.CanGetPrize);
            menus = new Menus();
            menus.Popup.Show();
            Assert.Equal("Day 7 _weaponPrize Marksman MarksmanIcon 1 _collect", menus.Shown().Last());
            menus.Popup.OnCollect();
            EngineLoop.Run(0.5f);
            // Collecting day 7 wraps CurrentDay back to 0, after which day 1 shows as collectable
            // and day 7 as later.
            Assert.Equal(0, App.DailyBonus.CurrentDay);
            menus.Popup.Show();
            Assert.Equal("Day 1 _softPrize 500 _collect", menus.Shown()[0]);
            Assert.Equal("Day 7 _weaponPrize Marksman MarksmanIcon 1 _later", menus.Shown().Last());
        }

        [Fact]
        public void TheMenusOpenOnThePopupWithAPrizeToTakeAndNotAgainTheSameDay()
        {
            StartGame();
            var menus = new Menus();
            // One short frame lets the menus open the popup themselves when a prize is due.
            EngineLoop.Frame(0.1f);
            Assert.True(menus.Popup.gameObject.activeSelf);
            menus.Popup.OnCollect();
            EngineLoop.Run(0.5f);

            // After collecting and restarting on the same day the popup must stay closed.
            EngineLoop.Reset();
            StartGame();
            menus = new Menus();
            EngineLoop.Frame(0.1f);
            Assert.False(menus.Popup.gameObject.activeSelf);
        }

        [Fact]
        public void ANewStartReadsTheDayTheCollectDateTheSpinsAndTheNextFreeSpinBack()
        {
            StartGame();
            App.DailyBonus.CollectBonus();
            var wheel = Singleton<WheelManager>.Get();
            // Hard currency is set so BuySpin can pay; the next free spin date is kept to compare
            // after the restart.
            App.User.HardCurrency = 10;
            wheel.BuySpin();
            var next = wheel.NextSpinBonusDate;
            // Saved explicitly before the restart so the spins and the collected day are on disk.
            App.SaveGame();

            EngineLoop.Reset();
            StartGame();
            Assert.Equal(1, App.DailyBonus.CurrentDay);
            Assert.False(App.DailyBonus.CanGetPrize);
            // The wheel's spin count, the next free spin date, the day and the collected state are
            // all expected back after the restart.
            Assert.Equal(4, Singleton<WheelManager>.Get().Spin);
            Assert.Equal(next, Singleton<WheelManager>.Get().NextSpinBonusDate);
        }
    }
}
