/*
 * Exercises the menus scene's weapon sale features inside the engine test loop. Each test writes a
 * remote-config.json into the data folder through Config, starts the game, and builds menu objects
 * by hand from prefabs whose fields are filled by Wire and Fields. It then steps EngineLoop and
 * reads back labels and active flags. Promotion renders one promotion entry as JSON. Mall and
 * WeaponBanner assemble the mall window and the startup weapon banner, each with an arsenal screen
 * behind it. A restart is simulated with EngineLoop.Quit, Reset and StartGame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using Sniper.UI.Menus;
using Sniper.UI.Menus.Arsenal;
using Sniper.UI.Menus.Buy;
using Store;
using Store.Offer.StartupBanner.UI;
using TelneDor.Menu;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Sniper.Tests.StoreTests;
using static Sniper.Tests.WeaponTests;

namespace Sniper.Tests
{
    /// <summary>The weapon sales in the mall, the startup banners, the weapon reward and the buy confirmation as the menus scene holds them.</summary>
    public class WeaponSaleTests : EngineTest
    {
        internal const string MarksmanId = "b61fc3cc7e394cb4bcaa4afbe62bbdb3";

        /// <summary>
        /// Overwrites remote-config.json in DataPath as a whole, so each call replaces every
        /// section written by an earlier one. Tests call it before StartGame, or before the screen
        /// that reads the config is shown.
        /// </summary>
        void Config(string json)
        {
            File.WriteAllText(Path.Combine(DataPath, "remote-config.json"), json);
        }

        /// <summary>
        /// Renders one promotion with a single item, keyed by the weapon's UniqueId rather than its
        /// name. A null expiry writes an empty ExpireDate, and such a sale then shows no timer
        /// (Viper shows "-" in the mall test). Otherwise the date is written in the round-trip "o"
        /// format.
        /// </summary>
        static string Promotion(string weapon, int discount, DateTime? expire)
        {
            return "{\"Items\":[{\"ItemId\":\"" + Weapon(weapon).UniqueId + "\",\"Discount\":" + discount + "}],\"ExpireDate\":\"" + (expire.HasValue ? expire.Value.ToString("o") : "") + "\"}";
        }

        /// <summary>The mall window with its sales carousel, page markers and animation, and the arsenal screen that it opens.</summary>
        internal static UIShoppingMallWindow Mall(out UIControl control, out UIArsenal arsenal)
        {
            // The mall must be wired last, because its fields point at every object built before
            // it. The ScrollRect's content becomes _weaponSaleGrid, and the one UIScrollToMiddle
            // is shared by the mall and its animation. The sale and title prefabs act as templates
            // for the pins and page markers.
            var go = Inspector.Prefab("Mall", typeof(UIShoppingMallWindow));
            var mall = go.GetComponent<UIShoppingMallWindow>();
            arsenal = ArsenalTests.Arsenal();
            var screen = Screen("Arsenal", arsenal);
            control = Control(screen);
            var scroll = new GameObject("Scroll", typeof(RectTransform), typeof(ScrollRect)).GetComponent<ScrollRect>();
            scroll.transform.SetParent(go.transform);
            scroll.content = (RectTransform)new GameObject("Sales", typeof(RectTransform)).transform;
            scroll.content.SetParent(scroll.transform);
            // _isClone is set to true on this UIScrollToMiddle, and the same instance is later
            // given to both _scrollCenter fields.
            var center = Fields(scroll.gameObject.AddComponent<UIScrollToMiddle>(), "_scrollView", scroll, "_isClone", true);
            var sale = Inspector.Prefab("Sale", typeof(RectTransform), typeof(UIWeaponSalesPin));
            ((RectTransform)sale.transform).sizeDelta = new Vector2(200, 100);
            // The pin template gets its mall and a download status child, so every pin cloned from
            // it can report loading.
            Wire(Fields(sale.GetComponent<UIWeaponSalesPin>(), "_shoppingMall", mall, "_weaponDownloadStatus", Wire(Child<UIWeaponDownloadStatus>("Download", sale.transform))));
            var title = Wire(Inspector.Prefab("Title", typeof(UIRegionSmallItem)).GetComponent<UIRegionSmallItem>()).gameObject;
            // _intervals of 3 seconds sets how often the page markers advance: the test sees a
            // change after 3.1 s and then after every further 3 s.
            return Wire(Fields(mall, "_menu", control, "_arsenalScreen", screen, "_arsenalPage", arsenal, "_weaponSaleGrid", scroll.content, "_weaponSaleItem", sale, "_weaponTitleItem", title,
                "_scrollCenter", center, "_weaponAnimation", Fields(Child<UISaleWeaponAnimation>("Animation", go.transform), "_scrollCenter", center, "_intervals", 3f)));
        }

        [Fact]
        public void TheMallShowsAPinPerValidSaleStepsThroughThemATapOpensTheArsenalOnItsWeaponAndOnceEndedNoPin()
        {
            StartGame();
            // Marksman expires in 3 h 30 s and is shown as "3h". Viper has no expiry. Hunter
            // expired an hour ago and gets no pin, so only two pins are expected.
            Config("{\"WeaponSale\":{\"Promotions\":[" + Promotion("Marksman", 20, DateTime.UtcNow.AddHours(3).AddSeconds(30)) + "," + Promotion("Viper", 50, null)
                + "," + Promotion("Hunter", 10, DateTime.UtcNow.AddHours(-1)) + "]}}");
            var mall = Mall(out var control, out var arsenal);
            mall.gameObject.SetActive(true);
            EngineLoop.Run(0.1f);
            var pins = mall.GetComponentsInChildren<UIWeaponSalesPin>();
            // Summarises a pin as: title, timer or "-", discount, _offRmbText>_rmbText, an
            // optional _offGoldText> prefix before _goldText, then the special and loading flags.
            // For Marksman at 20% this gives 5,000>4,000 and 50>40.
            Func<UIWeaponSalesPin, string> shown = p => string.Join(" ", Text(p, "_titleName"), Shown(p, "_timeObject") ? Text(p, "_timeText") : "-", Text(p, "_discountText"),
                Shown(p, "_rmbTextObject") ? Text(p, "_offRmbText") + ">" + Text(p, "_rmbText") : "-", Shown(p, "_goldTextObject") ? (Shown(p, "_offGoldText") ? Text(p, "_offGoldText") + ">" : "") + Text(p, "_goldText") : "-",
                Shown(p, "_specialObject") ? "special" : "-", Shown(p, "Download/_downloadingObject") ? "loading" : "-");
            var markers = mall.transform.Find("_weaponTitleGrid");
            // Returns one character per page marker under _weaponTitleGrid: "o" where _onItem is
            // shown and "-" elsewhere.
            Func<string> marked = () => string.Concat(markers.Cast<Transform>().Select(t => Shown(t, "_onItem") ? "o" : "-"));

            Assert.Equal(new[] { "Marksman 3h -20% 5,000>4,000 50>40 - loading", "Viper - -50% 20,000>10,000 200>100 special loading" }, pins.Select(shown));
            Assert.Equal("o-", marked());
            // With two sales the marker alternates every 3 seconds, from "o-" to "-o" and back.
            EngineLoop.Run(3.1f);
            Assert.Equal("-o", marked());
            EngineLoop.Run(3f);
            Assert.Equal("o-", marked());
            EngineLoop.Run(3f);
            Assert.Equal("-o", marked());

            // The pins are reused when the mall opens again, for a sale without then with a discount.
            foreach (var discount in new[] { 0, 20 })
            {
                // The mall is closed and reopened with the same Config each time. The pins array
                // collected earlier still holds the shown data, so the pin objects are refreshed
                // rather than replaced. The last pass, at 20% with no expiry, drops the timer.
                Config("{\"WeaponSale\":{\"Promotions\":[" + Promotion("Marksman", discount, null) + "]}}");
                mall.gameObject.SetActive(false);
                mall.gameObject.SetActive(true);
            }
            Assert.Equal("Marksman - -20% 5,000>4,000 50>40 - loading", shown(pins[0]));

            pins[0].Click();
            Assert.Equal("Arsenal", control.CurrentScreen.name);
            Assert.True(ArsenalTests.Row(arsenal, "Marksman").Value);
            // Viper is the special weapon, so its pin also switches the arsenal to its special
            // list before turning on the row.
            pins[1].Click();
            Assert.True(arsenal.ShowSpecial);
            Assert.True(ArsenalTests.Row(arsenal, "Viper").Value);

            // A promotion that expired a minute ago leaves WeaponSale with no promotion and no
            // best discount weapon, and a freshly built mall then has no pins at all, inactive
            // ones included.
            Config("{\"WeaponSale\":{\"Promotions\":[" + Promotion("Viper", 50, DateTime.UtcNow.AddMinutes(-1)) + "]}}");
            Assert.False(App.Offers.WeaponSale.HasPromotion);
            Assert.Null(App.Offers.WeaponSale.GetBestDiscountWeapon());
            var ended = Mall(out _, out _);
            ended.gameObject.SetActive(true);
            Assert.Empty(ended.GetComponentsInChildren<UIWeaponSalesPin>(true));
        }

        /// <summary>The startup popup's weapon banner, whose accept opens the arsenal screen.</summary>
        static UIStartupWeaponBanner WeaponBanner(UIStartupBannerPopup popup, out UIControl control, out UIArsenal arsenal)
        {
            // The popup must already sit under a UIWindowManager, because _popupsManager is found
            // through GetComponentInParent. Both callers parent the popup before calling this.
            arsenal = ArsenalTests.Arsenal();
            control = Control(Screen("Arsenal", arsenal));
            var weapon = Wire(Inspector.Set(Child<UIStartupWeaponBanner>("Weapon", popup.transform), "_parentPopup", popup));
            return Fields(weapon, "_popupsManager", popup.GetComponentInParent<UIWindowManager>(), "_control", control, "_arsenal", arsenal,
                "_weaponDownloadStatus", Wire(Child<UIWeaponDownloadStatus>("Download", weapon.transform)));
        }

        [Fact]
        public void TheWeaponBannersAcceptOnASpecialWeaponOpensTheArsenalOnTheSpecialListWithItsRowOn()
        {
            StartGame();
            Config("{\"WeaponSale\":{\"Promotions\":[" + Promotion("Viper", 50, DateTime.UtcNow.AddHours(3).AddSeconds(30)) + "]}}");
            var popup = Inspector.Prefab("StartupBannerPopup", typeof(UIStartupBannerPopup)).GetComponent<UIStartupBannerPopup>();
            popup.transform.SetParent(new GameObject("Popups").AddComponent<UIWindowManager>().transform);
            var weapon = WeaponBanner(popup, out var control, out var arsenal);

            // With the expiry written in UTC, the timer still reads "3h" under a far-off local
            // time zone.
            LocalTimeZone("Asia/Tokyo");
            popup.gameObject.SetActive(true);
            weapon.Show();
            EngineLoop.Frame(0.1f);
            Assert.Equal("3h", Text(weapon, "_timeText"));
            weapon.OnAccept();
            Assert.Equal("Arsenal", control.CurrentScreen.name);
            Assert.True(arsenal.ShowSpecial);
            Assert.True(ArsenalTests.Row(arsenal, "Viper").Value);
        }

        [Fact]
        public void AtTheStartTheFirstBannerInOrderShowsUntilDeclinedEnoughThenTheWeaponOnSaleWhoseAcceptOpensTheArsenal()
        {
            // The banner order lists index 0 then index 1, a single decline is enough to move on,
            // and the level gate is 0, so the banners show on the very first start.
            Config("{\"StartupBanner\":{\"BannerOrder\":[0,1],\"BannerMaxDeclineCount\":1,\"MinLevelToShow\":0}}");
            UIStartupBannerPopup popup = null;
            UIStartupCurrencyBanner currency = null;
            UIStartupWeaponBanner weapon = null;
            UIControl control = null;
            UIArsenal arsenal = null;
            // Builds the popup and both banners each time a scene loads, so the objects exist
            // before the startup logic looks for them. The second StartGame reruns this handler,
            // which replaces every captured variable with new objects.
            Action<Scene, LoadSceneMode> menus = (scene, mode) =>
            {
                var popups = new GameObject("Popups").AddComponent<UIWindowManager>();
                popup = Inspector.Prefab("StartupBannerPopup", typeof(UIStartupBannerPopup)).GetComponent<UIStartupBannerPopup>();
                popup.transform.SetParent(popups.transform);
                currency = Wire(Inspector.Set(Child<UIStartupCurrencyBanner>("Currency", popup.transform), "_parentPopup", popup));
                Inspector.Set(currency, "_offers", new[] { new UIStartupBannerOfferElement { PackData = Resources.Load<StoreItemPackData>("Store/CoinPack1"), Thumbnail = Child<Transform>("Thumbnail", currency.transform).gameObject } });
                weapon = WeaponBanner(popup, out control, out arsenal);
                // Both banners start inactive, so the assertions that follow show which one the
                // popup chose to activate.
                currency.gameObject.SetActive(false);
                weapon.gameObject.SetActive(false);
            };
            SceneManager.sceneLoaded += menus;
            try
            {
                StartGame();
                Assert.True(popup.gameObject.activeSelf);
                Assert.True(currency.gameObject.activeSelf);
                Assert.False(weapon.gameObject.activeSelf);
                Assert.Equal("Pile of coins 1,000 500", string.Join(" ", Text(currency, "_packageTitle"), Text(currency, "_offerAmount"), Text(currency, "_originalAmount")));
                long coins = App.User.SoftCurrency;
                // Accepting the coin pack leaves the soft currency as it was after half a second,
                // and the popup stays open. Only the decline closes it.
                currency.OnAccept();
                EngineLoop.Run(0.5f);
                Assert.Equal(coins, App.User.SoftCurrency);
                Assert.True(popup.gameObject.activeSelf);
                currency.OnDecline();
                EngineLoop.Run(0.5f);
                Assert.False(popup.gameObject.activeSelf);

                // Simulates a restart. After one decline the currency banner is skipped and the
                // weapon banner shows Marksman at 20% OFF.
                EngineLoop.Quit();
                EngineLoop.Reset();
                StartGame();
                Assert.False(currency.gameObject.activeSelf);
                Assert.True(weapon.gameObject.activeSelf);
                Assert.Equal("Marksman Sniper rifle 20% OFF", Text(weapon, "_weaponTitle") + " " + Text(weapon, "_discountLabel"));
                weapon.OnAccept();
                EngineLoop.Run(0.5f);
                Assert.Equal("Arsenal", control.CurrentScreen.name);
                Assert.True(ArsenalTests.Row(arsenal, "Marksman").Value);
                Assert.False(popup.gameObject.activeSelf);
            }
            finally
            {
                // Unsubscribing in finally keeps this handler from building objects in later
                // tests, even when an assertion fails.
                SceneManager.sceneLoaded -= menus;
            }
        }

        [Fact]
        public void AWeaponRewardShowsItsTitleNoteAndRevealAndATapClosesItBackToTheHub()
        {
            StartGame();
            var hunter = Weapon("Hunter");
            // Gives Hunter a model prefab, so the reveal can place a WeaponStore whose Data is
            // Hunter under _wuPin.
            Inspector.Set(hunter, "_prefabStore", Wire(Inspector.Prefab("HunterModel", typeof(WeaponStore)).GetComponent<WeaponStore>()).gameObject);
            var hub = Screen("Hub", Window("Hub"));
            var control = Control(hub);
            var thanks = Wire(Inspector.Prefab("WeaponThanks", typeof(UIBuyWeaponThanks)).GetComponent<UIBuyWeaponThanks>());
            Inspector.Set(thanks, "_titleAim", Child<DOTweenAnimation>("TitleAim", thanks.transform));
            var view = Wire(Inspector.Prefab("Weapon3DView", typeof(Weapon3DView)).GetComponent<Weapon3DView>());
            var events = Child<Weapon3DViewEvent>("Animator", view.transform);
            // The end screen starts hidden, so the test can check that only the ShowUI animation
            // event reveals it.
            view.transform.Find("_uiEndScreen").gameObject.SetActive(false);
            // The clips are named so the box audio's one-shots can be checked in order: Shake,
            // then Open.
            Fields(view, "_weaponEvent", events, "_weaponThanks", thanks, "_boxShakeClip", new AudioClip { name = "Shake" }, "_boxOpenClip", new AudioClip { name = "Open" });
            Fields(thanks, "_control", control, "_hub", hub, "_3dView", view);
            int dismissed = 0;

            thanks.Show(hunter, "New weapon!", "Yours to keep", true, () => dismissed++);
            EngineLoop.Run(0.1f);
            Assert.Equal("New weapon! Yours to keep", Text(thanks, "_itemTitleLabel") + " " + Text(thanks, "_itemNoteLabel"));
            Assert.Same(hunter, view.transform.Find("_wuPin").GetComponentInChildren<WeaponStore>(true).Data);
            // Sends the three animator events that start the four particle effects and both box
            // sounds. The message names keep their spelling, because SendMessage matches them by
            // name.
            foreach (var key in new[] { "GunJump", "Effect0", "Effect2" }) events.SendMessage("TrigerWeaponAnim" + key);
            Assert.All(new[] { "_effectShine", "_effectLihua", "_effectSmoke", "_effectLightToSky" }, e => Assert.True(view.transform.Find(e).GetComponent<ParticleSystem>().isPlaying));
            Assert.Equal(new[] { "Shake", "Open" }, view.transform.Find("_boxAudio").GetComponent<AudioSource>().OneShots.Select(c => c.name));
            Assert.False(Shown(view, "_uiEndScreen"));
            events.SendMessage("TrigerWeaponAnimShowUI");
            Assert.True(Shown(view, "_uiEndScreen"));
            Assert.Equal("Hunter", Text(view, "_weaponName"));

            // A tap on the view closes the reward, calls the dismiss callback exactly once, and
            // leaves the hub as the current screen.
            view.OnPointerClick(new PointerEventData(null));
            EngineLoop.Run(0.5f);
            Assert.False(thanks.gameObject.activeSelf);
            Assert.Equal(1, dismissed);
            Assert.Same(hub, control.CurrentScreen);
        }

        [Fact]
        public void TheBuyConfirmationAnswersOnceAndClosesAsDeclinedWhenThePanelHasNoOptionOrTheItemIsBought()
        {
            StartGame();
            var marksman = Weapon("Marksman");
            var panel = BuyPanel(null);
            Inspector.Set(panel, "_titleLabel", Child<Text>("Title", panel.transform));
            panel.Set(marksman, null, 1, UIBuyPanel.Options.All);
            var confirmation = Wire(Inspector.Prefab("Confirmation", typeof(UIBuyConfirmation)).GetComponent<UIBuyConfirmation>());
            // The confirmation sits under the buy panel, which is what lets the panel's options
            // and its OverrideTitle take part below.
            confirmation.transform.SetParent(panel.transform);
            var answers = new List<bool>();
            // Shows the confirmation for Marksman, performs the action, lets 0.5 s run, and
            // requires the confirmation to have closed. Each call should add exactly one answer.
            Action<UIBuyPanel.Options, Action> answer = (options, act) =>
            {
                confirmation.Show(marksman, 1, options, answers.Add);
                act();
                EngineLoop.Run(0.5f);
                Assert.False(confirmation.gameObject.activeSelf);
            };

            answer(UIBuyPanel.Options.Soft, () =>
            {
                Assert.Equal("Marksman 4000", Text(confirmation, "_itemTitle") + " " + Text(confirmation, "_softCurrencyCostLabel"));
                Assert.Equal(new[] { true, false }, new[] { "_softCurrencyObject", "_hardCurrencyObject" }.Select(o => Shown(confirmation, o)));
                confirmation.ConfirmPurchase();
            });
            answer(UIBuyPanel.Options.Hard, confirmation.CancelPurchase);
            // Taking every option away from the panel closes an open confirmation as declined.
            answer(UIBuyPanel.Options.Soft, () => panel.Set(marksman, null, 1, UIBuyPanel.Options.None));
            panel.Set(marksman, null, 1, UIBuyPanel.Options.All);
            // 4,000 is exactly the cost shown on the confirmation, so the store purchase succeeds.
            // The already-owned item then closes the confirmation as declined.
            App.User.SoftCurrency = 4000;
            answer(UIBuyPanel.Options.Soft, () => App.Store.Buy(marksman, r => { }, Currency.Soft, 1));
            Assert.True(marksman.Owend);
            // The four answers match the four calls: confirm gives true, and cancel, no options
            // and bought each give false.
            Assert.Equal(new[] { true, false, false, false }, answers);

            confirmation.Show(Weapon("Viper"), 1, UIBuyPanel.Options.Hard, answers.Add);
            // Showing a weapon from a region the player has not reached yet sets the panel's
            // OverrideTitle to a message that names the region.
            Assert.Equal("Viper is used from Old Town on, which you haven't reached yet", panel.OverrideTitle);
        }
    }
}
