/*
 * Exercises the spin wheel's UI pieces and the WheelManager singleton inside the test engine. Each
 * fact calls StartGame, builds components with Inspector.Prefab and wires their private fields by
 * name with Inspector.Set, then advances time with EngineLoop and asserts on UI state, spin counts
 * and the user's currencies. DayPasses and Gift come from DailyBonusTests through the static
 * import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DailyObjective;
using DailyObjective.UI;
using DG.Tweening;
using Framework;
using Player.Mod.UI;
using Sniper.UI.Menus;
using Sniper.UI.Menus.Wheel;
using TelneDor.Core;
using TelneDor.Menu;
using TelneDor.Services.Wheel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Sniper.Tests.DailyBonusTests;

namespace Sniper.Tests
{
    /// <summary>The wheel's spin button, prize slot and no-more-spins popup, the free spin, the objective banner; the free video popup's countdown.</summary>
    public class WheelTests : EngineTest
    {
        /// <summary>
        /// Looked up on every access rather than cached, so after EngineLoop.Reset and a second
        /// StartGame the test reads whatever instance Singleton returns at that point.
        /// </summary>
        static WheelManager Wheel
        {
            get { return Singleton<WheelManager>.Get(); }
        }

        /// <summary>
        /// Gives the screen an empty _windows list so it holds no windows; Inspector.Set returns
        /// its target, which is why the result can be returned directly, as InfoPopup also does.
        /// </summary>
        static UIScreen Screen(string name)
        {
            return Inspector.Set(new GameObject(name).AddComponent<UIScreen>(), "_windows", new List<UIWindow>());
        }

        [Fact]
        public void TheSpinButtonHidesItsBadgeOpensTheWheelShowsTheSpinsBoughtAndCanBeDisabled()
        {
            StartGame();
            var menus = new GameObject("Menus").AddComponent<UIControl>();
            var wheel = Screen("Wheel");
            var go = Inspector.Prefab("SpinButton", typeof(Button), typeof(SpinButtonItem));
            var button = go.GetComponent<SpinButtonItem>();
            var badge = Child<Transform>(button, "Badge").gameObject;
            // The badge object goes into _bottonOptions and its Count child into _optionLabel, so
            // the badge's own Text is the label the button writes to.
            Inspector.Set(button, "_bottonOptions", badge);
            Inspector.Set(button, "_optionLabel", Child<Text>(badge.transform, "Count"));
            Inspector.Set(button, "_menuControl", menus);
            Inspector.Set(button, "_uiScreen", wheel);
            go.SetActive(true);

            // Clicking both hides the badge and makes the wheel screen current on the wired
            // UIControl.
            button.OnSpinClick();
            Assert.False(badge.activeSelf);
            Assert.Same(wheel, menus.CurrentScreen);

            // Exactly ExtraSpinCost diamonds are enough for one purchase; the badge's "4" matches
            // the single free spin from the first start plus the three a purchase adds in the
            // no-more-spins test.
            App.User.HardCurrency = Wheel.ExtraSpinCost;
            Wheel.BuySpin();
            Assert.True(badge.activeSelf);
            Assert.Equal("4", badge.GetComponentInChildren<Text>().text);

            // ShowOrDisabled(false) leaves the button in place but turns off Button.interactable;
            // passing true turns it back on.
            button.ShowOrDisabled(false);
            Assert.False(go.GetComponent<Button>().interactable);
            button.ShowOrDisabled(true);
            Assert.True(go.GetComponent<Button>().interactable);
        }

        /// <summary>
        /// Each of the three rect fields is filled with a child named after the field itself, plus
        /// Name and Desc labels, giving ShowInfo everything it writes to.
        /// </summary>
        static UIModNotownedPopup InfoPopup()
        {
            var popup = Inspector.Prefab("ShopItemInfoPopup", typeof(UIModNotownedPopup)).GetComponent<UIModNotownedPopup>();
            foreach (var rect in new[] { "_canvasRect", "_container", "_bgRect" }) Inspector.Set(popup, rect, Child<RectTransform>(popup, rect));
            Inspector.Set(popup, "_modNameLbl", Child<Text>(popup, "Name"));
            return Inspector.Set(popup, "_modDescLbl", Child<Text>(popup, "Desc"));
        }

        [Fact]
        public void APrizeSlotShowsItsItemLightsUpPulsesUntilTheNextLightAndATapShowsItsInfoAboveTheWheel()
        {
            StartGame();
            var slot = new GameObject("Slot", typeof(Canvas)).AddComponent<SpinItem>();
            var glow = Child<Image>(slot, "Glow");
            // The glow starts fully transparent so the alpha of 1 seen later can only come from
            // ShowLight.
            glow.color = new Color(1, 1, 1, 0);
            var icon = Child<Image>(slot, "Icon");
            var amount = Child<Text>(slot, "Amount");
            var info = InfoPopup();
            Inspector.Set(slot, "_clickEffect", glow);
            Inspector.Set(slot, "_icon", icon);
            Inspector.Set(slot, "_mount", amount);
            Inspector.Set(slot, "_modPopup", info);
            // Clips played as one-shots on the Music object's second AudioSource are collected
            // here, so the wheel sound can be checked by name.
            var sounds = UnityEngine.Object.FindObjectOfType<Music>().GetComponents<AudioSource>()[1].OneShots;
            var weapon = Resources.Load<ItemData>("Items/Marksman");

            slot.ShowItem(weapon, 1);
            // A null item after a real one leaves the Marksman icon and the amount "1" unchanged.
            slot.ShowItem(null, 3);
            Assert.Equal("MarksmanIcon", icon.sprite.name);
            Assert.Equal("1", amount.text);

            // Lighting a slot brings the glow to full alpha within 0.6 s and plays WheelRotate
            // once.
            slot.ShowLight(true);
            EngineLoop.Run(0.6f);
            Assert.Equal(1f, glow.color.a);
            Assert.Equal(new[] { "WheelRotate" }, sounds.Select(c => c.name));

            slot.ShowLight(false);
            EngineLoop.Run(0.6f);
            // With pulsing on, after 1.25 s the glow sits near alpha 0.5 and scale 1.1, checked to
            // one decimal place.
            slot.ShowLight(true, true);
            EngineLoop.Run(1.25f);
            Assert.Equal(0.5f, glow.color.a, 1);
            Assert.Equal(1.1f, glow.transform.localScale.x, 1);
            // Turning the light off snaps alpha to 0 and scale to 1 at once, and the following
            // second shows the pulse does not resume.
            slot.ShowLight(false);
            Assert.Equal(0f, glow.color.a);
            Assert.Equal(1f, glow.transform.localScale.x);
            EngineLoop.Run(1f);
            Assert.Equal(1f, glow.transform.localScale.x);

            var canvas = slot.GetComponent<Canvas>();
            // Showing info fills the popup from the item shown earlier and lifts the slot's own
            // canvas onto the "UI After Particle" layer at order 10 with override on; cancelling
            // and waiting 0.5 s puts order back to 0 and override off.
            slot.ShowInfo(slot.gameObject);
            Assert.True(info.gameObject.activeSelf);
            Assert.Equal("Marksman", info.transform.Find("Name").GetComponent<Text>().text);
            Assert.Equal("A heavy rifle for long shots.", info.transform.Find("Desc").GetComponent<Text>().text);
            Assert.Equal(10, canvas.sortingOrder);
            Assert.Equal("UI After Particle", canvas.sortingLayerName);
            Assert.True(canvas.overrideSorting);
            info.OnCancel();
            EngineLoop.Run(0.5f);
            Assert.Equal(0, canvas.sortingOrder);
            Assert.False(canvas.overrideSorting);
        }

        [Fact]
        public void NoMoreSpinsShowsTheOfferBuysThreeSpinsWithEnoughDiamondsAndCloses()
        {
            StartGame();
            var popup = Inspector.Prefab("NoMoreSpins", typeof(UINoMoreSpinsPopup)).GetComponent<UINoMoreSpinsPopup>();
            var cost = Child<Text>(popup, "Cost");
            var offer = Child<Text>(popup, "Offer");
            Inspector.Set(popup, "_costNum", cost);
            Inspector.Set(popup, "_buyTimes", offer);
            // Fifteen diamonds cover one purchase at the displayed cost of 10 but not a second:
            // the first buy leaves 5 and adds 3 spins.
            App.User.HardCurrency = 15;
            int spins = Wheel.Spin;

            popup.Show();
            Assert.Equal("10", cost.text);
            Assert.Equal("BUY NOW 3 EXTRA SPINS", offer.text);
            popup.BuySpins();
            EngineLoop.Run(0.5f);
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal(5, App.User.HardCurrency);
            Assert.Equal(spins + 3, Wheel.Spin);

            popup.Show();
            // With only 5 diamonds the buy changes neither diamonds nor spins, yet the popup still
            // closes.
            popup.BuySpins();
            EngineLoop.Run(0.5f);
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal(5, App.User.HardCurrency);
            Assert.Equal(spins + 3, Wheel.Spin);
        }

        [Fact]
        public void TheFirstStartGivesAFreeSpinAndTheNextComesOnceItsDateHasPassed()
        {
            StartGame();
            Assert.Equal(1, Wheel.Spin);
            // The next bonus date lands between 23.9 and 24 hours ahead, and checking again before
            // it adds nothing.
            Assert.InRange(Wheel.NextSpinBonusDate - DateTime.UtcNow, TimeSpan.FromHours(23.9), TimeSpan.FromHours(24));
            Wheel.CheckDailyBonus();
            Assert.Equal(1, Wheel.Spin);
            // Saving first puts NextSpinBonusDate on disk under DataPath, which DayPasses is given
            // along with the Wheel section and key; the restart after EngineLoop.Reset then yields
            // a second spin while BonusSpinAvailable reads false.
            App.SaveGame();

            DayPasses(DataPath, "Wheel", "NextSpinBonusDate");
            EngineLoop.Reset();
            StartGame();
            Assert.Equal(2, Wheel.Spin);
            Assert.False(Wheel.BonusSpinAvailable);
        }

        [Fact]
        public void TheObjectiveBannerShowsEachObjectiveInTurnThenHidesAndATapOpensTheObjectives()
        {
            StartGame();
            var menus = new GameObject("Menus").AddComponent<UIControl>();
            var objectives = Screen("DailyObjective");
            // Registering the objectives screen on the menus is what lets OpenScreen make it
            // current later.
            Inspector.Set(menus, "_screens", new List<UIScreen> { objectives });
            var banner = Inspector.Prefab("ObjectiveBanner", typeof(UIDailyObjectiveBannerPopUp)).GetComponent<UIDailyObjectiveBannerPopUp>();
            var text = Child<Text>(banner, "Desc");
            Inspector.Set(banner, "_menus", menus);
            Inspector.Set(banner, "_taskItem", Child<DOTweenAnimation>(banner, "Task"));
            Inspector.Set(banner, "_taskIcon", Child<Image>(banner, "Icon"));
            Inspector.Set(banner, "_taskDesc", text);
            var win = new DailyObjectiveItem { ObjectiveDescription = "Win 3 missions" };
            var kill = new DailyObjectiveItem { ObjectiveDescription = "Kill 10 targets" };

            // Timeline: at 1 s the first description shows and the second is not yet notified; at
            // 4.5 s the second shows; at 8 s the banner is hidden and both items are marked
            // ClaimedNotified.
            banner.ShowDailyObjectiveBanner(new List<DailyObjectiveItem> { win, kill });
            EngineLoop.Run(1f);
            Assert.Equal("Win 3 missions", text.text);
            Assert.False(kill.ClaimedNotified);
            EngineLoop.Run(3.5f);
            Assert.Equal("Kill 10 targets", text.text);
            Assert.True(banner.gameObject.activeSelf);
            EngineLoop.Run(3.5f);
            Assert.False(banner.gameObject.activeSelf);
            Assert.True(win.ClaimedNotified && kill.ClaimedNotified);

            var pending = new List<DailyObjectiveItem> { win };
            // Passing the same list twice neither duplicates nor drains it: it still holds one
            // item, and the first description is shown.
            banner.ShowDailyObjectiveBanner(pending);
            banner.ShowDailyObjectiveBanner(pending);
            EngineLoop.Run(1f);
            Assert.Single(pending);
            Assert.Equal("Win 3 missions", text.text);
            // Tapping switches the menus to the objectives screen and hides the banner.
            banner.OpenScreen();
            Assert.Same(objectives, menus.CurrentScreen);
            Assert.False(banner.gameObject.activeSelf);
        }

        [Fact]
        public void TheFreeVideoPopupGivesDiamondsOrCoinsWithTheGiftDimsWithoutAVideoAndCountsDownToTheFreeSpin()
        {
            StartGame();
            var popup = Inspector.Prefab("FreeVideo", typeof(UIFreeVideoPopUp)).GetComponent<UIFreeVideoPopUp>();
            var gift = GiftPopup();
            var countdown = Child<Text>(popup, "Countdown");
            var clock = Child<Transform>(popup, "Clock").gameObject;
            // Each video button is a CanvasGroup child named after its field, holding a Button
            // child, so alpha and interactable can be checked on it.
            foreach (var name in new[] { "_hardCurrencyWatchVideoButton", "_softCurrencyWatchVideoButton" })
            {
                var video = Child<CanvasGroup>(popup, name);
                Child<Button>(video, "Button");
                Inspector.Set(popup, name, video.gameObject);
            }
            Inspector.Set(popup, "_giftPopup", gift);
            Inspector.Set(popup, "_clockObject", clock);
            Inspector.Set(popup, "_freeSpinText", countdown);
            Inspector.Set(popup, "_freeFormat", "FreeSpinIn");
            var hard = popup.transform.Find("_hardCurrencyWatchVideoButton").GetComponent<CanvasGroup>();
            int diamonds = App.User.HardCurrency;
            long coins = App.User.SoftCurrency;
            // Completed ad loads plus a frame make a video ready, so the diamond button starts at
            // full alpha.
            AppLovin.CompleteLoads(true);
            EngineLoop.Frame(0.1f);

            popup.Show();
            EngineLoop.Frame(0.1f);
            // Right after the first start the countdown reads either "1d" or 23:59 and some
            // seconds, followed by "until a free spin".
            Assert.Matches("^(1d|23:59:[0-9]{2}) until a free spin$", countdown.text);
            Assert.True(clock.activeSelf);
            Assert.Equal(1f, hard.alpha);
            // Index 0 is the diamond reward: one diamond, a gift reading "_iconDiamonds 1", and
            // the button dimmed to 0.3 and made non-interactable.
            popup.WatchVideo(0);
            EngineLoop.Frame(0.1f);
            Assert.Equal(diamonds + 1, App.User.HardCurrency);
            Assert.Equal("_iconDiamonds 1", Gift(gift));
            Assert.Equal(0.3f, hard.alpha);
            Assert.False(hard.GetComponentInChildren<Button>().interactable);

            // Loads are completed again before the second video; index 1 pays 500 coins.
            AppLovin.CompleteLoads(true);
            EngineLoop.Frame(0.1f);
            popup.WatchVideo(1);
            EngineLoop.Frame(0.1f);
            Assert.Equal(coins + 500, App.User.SoftCurrency);
            Assert.Equal("_iconCoin 500", Gift(gift));

            popup.OnCancel();
            EngineLoop.Run(0.5f);
            Assert.False(popup.gameObject.activeSelf);
        }
    }
}
