/*
 * Tests the shop window and the popups that sell by card or video. The nested Shop class builds
 * the packages screen with three category tabs, each owning a page, plus a power-up panel, an ad
 * wall, a video button, a coin pack card, a friends screen and a gift popup. Tests drive it
 * through the calls the UI would make: tab clicks, WatchVideo, BuyHard and popup buttons. They
 * read results from App.User balances, the gift popup's single cell, one-shots on Music's second
 * AudioSource, Facebook app events and sent requests. AppLovin.CompleteLoads and EngineLoop frames
 * move ad loading and timed UI on between steps.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Framework;
using Player.Powerup;
using Sniper.UI.Menus;
using Sniper.UI.Menus.Buy;
using Store;
using TelneDor.Menu;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Sniper.Tests
{
    /// <summary>The shop with its tabs, pages and cards, and the screens that pay by video: no ads, not enough currency, not enough energy.</summary>
    public class ShopTests : EngineTest
    {
        /// <summary>
        /// Field names of the gift cell's icons. Gift() reports the one that is active plus the
        /// count text, for example "_iconDiamonds 1".
        /// </summary>
        static readonly string[] Icons = { "_iconCoin", "_iconDiamonds", "_iconEnergy", "_iconSpin", "_iconPowerSlowMotion", "_iconPowerPrecision", "_iconPowerSpotter", "_iconWeapon" };
        /// <summary>
        /// Power-up names in the order of the three count labels; they also build the resource
        /// paths and data field names.
        /// </summary>
        static readonly string[] PowerUps = { "DoubleHurt", "AimAssist", "SlowerTime" };

        static GameObject Child(Component parent, string name)
        {
            // Every child gets a RectTransform, so UI components can be added to it.
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform);
            return go;
        }

        static T Child<T>(Component parent, string name) where T : Component
        {
            var go = Child(parent, name);
            // Reuses a component the object already has, such as its RectTransform, and adds one
            // only when none exists.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        static UIGiftConfirmationPopup GiftPopup()
        {
            var go = Inspector.Prefab("GiftPopup", typeof(UIGiftConfirmationPopup));
            var cell = Child<UIGiftConfirmationCell>(go.transform, "Cell");
            foreach (var icon in Icons) Inspector.Set(cell, icon, Child(cell, icon));
            Inspector.Set(cell, "_attachmentCount", Child<Text>(cell, "Count"));
            // The cell is passed as _cellTemplate, and Gift() expects exactly one cell under the
            // popup.
            return Inspector.Set(go.GetComponent<UIGiftConfirmationPopup>(), "_cellTemplate", cell);
        }

        static string Gift(UIGiftConfirmationPopup popup)
        {
            var cell = popup.GetComponentsInChildren<UIGiftConfirmationCell>().Single();
            return Icons.Single(i => cell.transform.Find(i).gameObject.activeSelf) + " " + cell.transform.Find("Count").GetComponent<Text>().text;
        }

        /// <summary>A pack's card with its buy panel.</summary>
        internal static UIBuyPanel Card(Component parent, string pack)
        {
            var card = Child<UIStoreItemPack>(parent, pack);
            var panel = StoreTests.BuyPanel(card.transform);
            // Pack data is loaded from Resources by a path such as "Store/CoinPack1"; the buy
            // panel comes from StoreTests.BuyPanel.
            Inspector.Set(card, "_data", Resources.Load<StoreItemPackData>(pack));
            Inspector.Set(card, "_buyPanel", panel);
            return panel;
        }

        static UIPackageItemsWindow Page(Component parent, string name)
        {
            var page = Child<UIPackageItemsWindow>(parent, name);
            var list = Child<ScrollRect>(page, "List");
            list.horizontalScrollbar = Child<Scrollbar>(list, "Scrollbar");
            Inspector.Set(page, "_gamesItemList", list);
            // Cards go into the grid, which is why callers find it as "List/Grid" under the page.
            return Inspector.Set(page, "_currencyGrid", Child<GridLayoutGroup>(list, "Grid"));
        }

        static UIScreen Screen(string name, UIWindow window)
        {
            // One window per screen is enough for UIControl to show or switch to it.
            return Inspector.Set(new GameObject(name).AddComponent<UIScreen>(), "_windows", new List<UIWindow> { window });
        }

        static List<AudioClip> Sounds()
        {
            // Button sounds are recorded as one-shots on Music's second AudioSource.
            return Object.FindObjectOfType<Music>().GetComponents<AudioSource>()[1].OneShots;
        }

        /// <summary>The menus scene: the shop in its screen with a tab and page per category (the hard tab on), the power-up counts,
        /// the video button and a coin pack's card on the coins page; the friends screen; the gift popup.</summary>
        class Shop
        {
            public readonly UIControl Menus = new GameObject("Menus").AddComponent<UIControl>();
            public readonly UIPackages Window;
            public readonly UIScreen Screen, FriendsScreen;
            public readonly UIFriendsMenu Friends;
            public readonly List<UIPackagesCatagory> Tabs = new List<UIPackagesCatagory>();
            public readonly Text[] Counts = new Text[3];
            public readonly GameObject PowerUpPanel, AdWall;
            public readonly Button Video;
            public readonly UIGiftConfirmationPopup Gift = GiftPopup();
            public readonly UIBuyPanel Card;

            public Shop()
            {
                Window = Inspector.Prefab("Packages", typeof(UIPackages)).GetComponent<UIPackages>();
                var strip = Child<ScrollRect>(Window, "Tabs");
                strip.content = Child<RectTransform>(strip, "Content");
                var middle = Inspector.Set(strip.gameObject.AddComponent<UIScrollToMiddle>(), "_scrollView", strip);
                // Tabs are built in Catagory order. The asserts show index 0 is soft currency, 1
                // hard currency and 2 Prop, and only the hard currency toggle starts on.
                for (int i = 0; i < 3; i++)
                {
                    var tab = Child<UIPackagesCatagory>(strip.content, ((Catagory)i).ToString());
                    var toggle = tab.gameObject.AddComponent<Toggle>();
                    toggle.isOn = (Catagory)i == Catagory.HardCurrency;
                    // Each toggle forwards its changes to Window.OnToggleChanged with its own tab.
                    toggle.onValueChanged.AddListener(on => Window.OnToggleChanged(tab));
                    Inspector.Set(tab, "_packageItemWindow", Page(Window, tab.name + "Page"));
                    Inspector.Set(tab, "_category", (Catagory)i);
                    Inspector.Set(tab, "_toggle", toggle);
                    Inspector.Set(tab, "_name", Child<Text>(tab, "Name"));
                    Inspector.Set(tab, "_graphy", Child(tab, "Graphy"));
                    Inspector.Set(tab, "_middleScroll", middle);
                    Inspector.Set(tab, "num", i + 1);
                    Tabs.Add(tab);
                }
                // The coin pack card goes on tab 0's page, the soft currency page.
                Card = Card(Tabs[0].PackageItemWindow.transform.Find("List/Grid"), "Store/CoinPack1");
                Inspector.Set(Window, "catagoryList", Tabs);
                Inspector.Set(Window, "_powerUpPanel", PowerUpPanel = Child(Window, "PowerUps"));
                Inspector.Set(Window, "_adWallPanel", AdWall = Child(Window, "AdWall"));
                for (int i = 0; i < 3; i++)
                {
                    // The Counts entries are also the window's _packageNum1 to _packageNum3. The
                    // Replace yields the field name _powerUpAimAssit for AimAssist.
                    Inspector.Set(Window, "_packageNum" + (i + 1), Counts[i] = Child<Text>(PowerUpPanel.transform, PowerUps[i]));
                    Inspector.Set(Window, "_powerUp" + PowerUps[i].Replace("Assist", "Assit"), Resources.Load<PowerupData>("Items/Powerup" + PowerUps[i]));
                }
                var video = Child(Window, "WatchVideo");
                Video = Child<Button>(video.transform, "Button");
                Inspector.Set(Window, "_WatchVideoButton", video);
                Inspector.Set(Window, "_giftPopup", Gift);
                Inspector.Set(Window, "_menus", Menus);
                Inspector.Set(Window, "_packageScreen", Screen = ShopTests.Screen("Packages", Window));

                Friends = SocialTests.FriendsMenu();
                FriendsScreen = ShopTests.Screen("Friends", Friends);
            }

            /// <summary>Per tab: "T" when on, then "P" when its page shows.</summary>
            public string Shown()
            {
                // For example, "--TP--" means only the second tab is on, with its page showing.
                return string.Concat(Tabs.Select(t => (t.Value ? "T" : "-") + (t.PackageItemWindow.gameObject.activeSelf ? "P" : "-")));
            }

            public void Click(Catagory tab)
            {
                // Clicks by index, which holds because the tabs were built in Catagory order.
                Tabs[(int)tab].Toggle.OnPointerClick(new PointerEventData(null));
            }

            /// <summary>"Ann -H-": the friend's row and what it asks for.</summary>
            public string Asked()
            {
                var cell = Friends.GetComponentsInChildren<UIFriendCell>().Single().transform;
                // Each child of requestGiftGroup adds its name when active or "-" when not. For
                // example, "Ann -H-" shows only the middle request.
                return cell.Find("Name").GetComponent<Text>().text + " " + string.Concat(cell.Find("requestGiftGroup").Cast<Transform>().Select(c => c.gameObject.activeSelf ? c.name : "-"));
            }
        }

        [Fact]
        public void TheShopOpensOnTheDiamondsTabAnotherTabSwitchesPageWithAClickThePropTabCountsPowerUpsAndACardBuys()
        {
            StartGame();
            var shop = new Shop();
            // Opening the gold package lands on the diamonds tab, with the ad wall shown, the
            // power-up panel hidden and no sound played.
            shop.Window.OpenGoldPackage();
            Assert.Same(shop.Screen, shop.Menus.CurrentScreen);
            Assert.Equal("--TP--", shop.Shown());
            Assert.True(shop.AdWall.activeSelf);
            Assert.False(shop.PowerUpPanel.activeSelf);
            Assert.Empty(Sounds());

            // A tab click plays ButtonPress once, swaps the ad wall for the power-up panel and
            // shows the power-up counts.
            shop.Click(Catagory.Prop);
            Assert.Equal("----TP", shop.Shown());
            Assert.Equal(new[] { "ButtonPress" }, Sounds().Select(c => c.name));
            Assert.True(shop.PowerUpPanel.activeSelf);
            Assert.False(shop.AdWall.activeSelf);
            Assert.Equal(new[] { "0", "0", "0" }, shop.Counts.Select(t => t.text));
            // The labels follow the power-up's Amount without another click.
            Resources.Load<PowerupData>("Items/PowerupAimAssist").Amount += 2;
            Assert.Equal(new[] { "0", "2", "0" }, shop.Counts.Select(t => t.text));

            shop.Click(Catagory.SoftCurrency);
            Assert.Equal("TP----", shop.Shown());
            App.User.HardCurrency = 100;
            long soft = App.User.SoftCurrency;
            // With 100 diamonds, CoinPack1 takes all 100 and adds 1000 coins.
            shop.Card.BuyHard();
            Assert.Equal(0, App.User.HardCurrency);
            Assert.Equal(soft + 1000, App.User.SoftCurrency);
        }

        [Fact]
        public void AVideoWatchedInTheShopGivesADiamondOrFiveHundredCoinsOnTheCoinsTabAndAnUnfinishedOneNothing()
        {
            StartGame();
            var shop = new Shop();
            shop.Window.OpenGoldPackage();
            int hard = App.User.HardCurrency;
            long soft = App.User.SoftCurrency;
            // The video must be loaded, and a frame run, before WatchVideo pays out.
            AppLovin.CompleteLoads(true);
            EngineLoop.Frame(0.1f);
            shop.Window.WatchVideo();
            EngineLoop.Frame(0.1f);
            // On the diamonds tab a video gives one diamond, shows it in the gift popup and leaves
            // the button non-interactable.
            Assert.Equal(hard + 1, App.User.HardCurrency);
            Assert.Equal("_iconDiamonds 1", Gift(shop.Gift));
            Assert.False(shop.Video.interactable);

            shop.Click(Catagory.SoftCurrency);
            AppLovin.CompleteLoads(true);
            EngineLoop.Frame(0.1f);
            shop.Window.WatchVideo();
            EngineLoop.Frame(0.1f);
            // On the coins tab a video gives 500 coins instead.
            Assert.Equal(soft + 500, App.User.SoftCurrency);
            Assert.Equal("_iconCoin 500", Gift(shop.Gift));

            // A video closed early gives neither currency.
            AppLovin.VideoResult = "USERCLOSEDEARLY";
            AppLovin.CompleteLoads(true);
            EngineLoop.Frame(0.1f);
            shop.Window.WatchVideo();
            EngineLoop.Frame(0.1f);
            Assert.Equal(soft + 500, App.User.SoftCurrency);
            Assert.Equal(hard + 1, App.User.HardCurrency);
        }

        [Fact]
        public void TheVideoButtonFollowsAVideoLoadedEachTimeTheShopOpens()
        {
            StartGame();
            var shop = new Shop();
            shop.Window.OpenGoldPackage();
            Assert.False(shop.Video.interactable);
            for (int i = 0; i < 2; i++)
            {
                AppLovin.CompleteLoads(true);
                EngineLoop.Frame(0.1f);
                // A load while the shop is already open leaves the button disabled; only reopening
                // the shop after another screen enables it.
                Assert.False(shop.Video.interactable);
                shop.Menus.ShowScreen(shop.FriendsScreen);
                shop.Window.OpenGoldPackage();
                Assert.True(shop.Video.interactable);
                shop.Window.WatchVideo();
                EngineLoop.Frame(0.1f);
                Assert.False(shop.Video.interactable);
            }
        }

        [Fact]
        public void NoAdsAcceptedIsBoughtByIapOwnedOncePaidAndEachAnswerIsLoggedWithTheAdsShown()
        {
            StartGame();
            var go = Inspector.Prefab("NoAdsPopup", typeof(UINoAdsPopup));
            var popup = Inspector.Set(go.GetComponent<UINoAdsPopup>(), "_buyPanel", Card(go.transform, "Store/NoAdsPack"));
            var noAds = Resources.Load<NoAdsItemData>("Items/NoAds");
            AppLovin.CompleteLoads(true);
            EngineLoop.Frame(0.1f);
            // One interstitial is shown first, so each logged answer carries AdsShowed=1.
            App.Ads.TryShowInterstitial(Ads.Interstitial.Location.HUB);

            popup.Show();
            // Without a paid purchase, accepting fails the IAP: the item stays unowned, the popup
            // still closes, and the answer is logged with Result=FailedIap.
            popup.OnAccept();
            EngineLoop.Run(0.5f);
            Assert.False(noAds.Owend);
            Assert.False(popup.gameObject.activeSelf);

            popup.Show();
            // PayPurchases lets the next purchase succeed, so this accept marks No Ads owned.
            UnityPurchasing.PayPurchases();
            popup.OnAccept();
            EngineLoop.Run(0.5f);
            Assert.True(noAds.Owend);
            Assert.False(popup.gameObject.activeSelf);

            popup.Show();
            popup.OnDecline();
            EngineLoop.Run(0.5f);
            Assert.False(popup.gameObject.activeSelf);
            // Each event's parameters are sorted by key before being joined, which makes the
            // expected strings independent of parameter order.
            Assert.Equal(new[] { "NoAds_Accept AdsShowed=1 Result=FailedIap", "NoAds_Accept AdsShowed=1 Result=Succeeded", "NoAds_Decline AdsShowed=1" },
                FB.AppEvents.Where(e => e.Key.StartsWith("NoAds")).Select(e => e.Key + " " + string.Join(" ", e.Value.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value))));
        }

        /// <summary>The not-enough-currency popup of the menus scene: a list per currency holding a header, its video button, then packs' cards.</summary>
        static UIBuyNotEnoughCurrency NotEnough(Shop shop)
        {
            var go = Inspector.Prefab("NotEnoughCurrency", typeof(UIBuyNotEnoughCurrency));
            var popup = go.GetComponent<UIBuyNotEnoughCurrency>();
            foreach (var label in new[] { "_title", "_needAmountLabel" }) Inspector.Set(popup, label, Child<Text>(popup, label));
            foreach (var icon in new[] { "_softCurrencyIcon", "_hardCurrencyIcon" }) Inspector.Set(popup, icon, Child(popup, icon));
            Inspector.Set(popup, "_softCurrencyTitleText", "NotEnoughCoins");
            Inspector.Set(popup, "_hardCurrencyTitleText", "NotEnoughDiamonds");
            // Each currency list holds a Header, then a Video group, then cards; Packs() skips
            // those first two children.
            foreach (var currency in new[] { "soft", "hard" })
            {
                var list = Child(popup, currency);
                Child(list.transform, "Header");
                var video = Child<CanvasGroup>(list.transform, "Video");
                Child<Button>(video, "Button");
                Inspector.Set(popup, currency == "soft" ? "_coinListWindow" : "_diamondListWindow", list);
                Inspector.Set(popup, currency == "soft" ? "_watchSoftVideo" : "_watchHardVideo", video.gameObject);
            }
            Card(popup.transform.Find("soft"), "Store/CoinPack1");
            // One coin pack card goes on the coin list and three diamond pack cards on the diamond
            // list.
            for (int i = 1; i <= 3; i++) Card(popup.transform.Find("hard"), "Store/DiamondPack" + i);
            Inspector.Set(popup, "_control", shop.Menus);
            Inspector.Set(popup, "_packs", shop.Window);
            Inspector.Set(popup, "_rmbShop", shop.Tabs[0].PackageItemWindow);
            Inspector.Set(popup, "_goldShop", shop.Tabs[1].PackageItemWindow);
            Inspector.Set(popup, "_friendMenuScreen", shop.FriendsScreen);
            Inspector.Set(popup, "_uiFriendMenu", shop.Friends);
            Inspector.Set(popup, "_giftPopup", shop.Gift);
            // The shop's coin card now sends a shortfall to this popup.
            Inspector.Set(shop.Card, "_notEnoughCurrency", popup);
            return popup;
        }

        static string Label(Component popup, string name)
        {
            return popup.transform.Find(name).GetComponent<Text>().text;
        }

        static bool[] Packs(Component popup, string list)
        {
            return popup.transform.Find(list).Cast<Transform>().Skip(2).Select(c => c.gameObject.activeSelf).ToArray();
        }

        [Fact]
        public void ABuyShortOfDiamondsOpensThePopupWithTheFirstCoveringPackAndBuysOnceTheBalanceArrives()
        {
            StartGame();
            var shop = new Shop();
            var popup = NotEnough(shop);
            shop.Window.OpenRmbPackage();
            // Buying the 100-diamond pack with 50 diamonds opens the popup. It shows the 50 still
            // needed, the localized diamonds title and the diamond list, where only the second
            // pack is visible.
            App.User.HardCurrency = 50;
            long soft = App.User.SoftCurrency;

            shop.Card.BuyHard();
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal("50", Label(popup, "_needAmountLabel"));
            Assert.Equal("Not enough diamonds", Label(popup, "_title"));
            Assert.False(popup.transform.Find("soft").gameObject.activeSelf);
            Assert.Equal(new[] { false, true, false }, Packs(popup, "hard"));

            // Raising the balance to 100 completes the pending buy right away, leaving 0 diamonds
            // and adding 1000 coins.
            App.User.HardCurrency = 100;
            Assert.Equal(0, App.User.HardCurrency);
            Assert.Equal(soft + 1000, App.User.SoftCurrency);
            EngineLoop.Run(0.5f);
            Assert.False(popup.gameObject.activeSelf);
            // Once the popup has closed, another balance change does not buy again.
            App.User.HardCurrency = 100;
            Assert.Equal(soft + 1000, App.User.SoftCurrency);
        }

        [Fact]
        public void ShortOfDiamondsThePackageButtonOpensTheDiamondsTabFriendsAreAskedForThemAndAVideoGivesOne()
        {
            FB.LogInTestUser();
            FB.AddTestFriend("1", "Ann");
            StartGame();
            var shop = new Shop();
            var popup = NotEnough(shop);
            shop.Window.OpenRmbPackage();
            App.User.HardCurrency = 50;

            shop.Card.BuyHard();
            // From this popup the friends screen opens. After a frame Ann's row asks for diamonds,
            // and the request is sent to friend "1" as SendDiamond.
            popup.AskForEnergy();
            Assert.Same(shop.FriendsScreen, shop.Menus.CurrentScreen);
            EngineLoop.Frame(0.1f);
            Assert.Equal("Ann -H-", shop.Asked());
            shop.Friends.GetComponentInChildren<UIFriendCell>().OnRequestHardCurrency();
            Assert.Equal("1 SendDiamond", string.Join(", ", FB.SentRequests.Select(r => r.Key + " " + r.Value)));

            shop.Card.BuyHard();
            // OnPackage shows the shop screen on the diamonds tab, and the popup closes after its
            // half-second run.
            popup.OnPackage();
            Assert.Same(shop.Screen, shop.Menus.CurrentScreen);
            Assert.Equal("--TP--", shop.Shown());
            EngineLoop.Run(0.5f);
            Assert.False(popup.gameObject.activeSelf);

            AppLovin.CompleteLoads(true);
            EngineLoop.Frame(0.1f);
            shop.Card.BuyHard();
            // A video gives one diamond, 50 to 51, which lowers the need to 49 and dims the
            // hard-currency video group to alpha 0.3.
            popup.OnVideoReward();
            EngineLoop.Frame(0.1f);
            Assert.Equal(51, App.User.HardCurrency);
            Assert.Equal("_iconDiamonds 1", Gift(shop.Gift));
            Assert.Equal("49", Label(popup, "_needAmountLabel"));
            Assert.Equal(0.3f, popup.transform.Find("hard/Video").GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void ACoinShortfallShowsTheCoinListAndOnlyTheCoinBalanceClosesIt()
        {
            StartGame();
            var popup = NotEnough(new Shop());
            App.User.SoftCurrency = 0;
            int ran = 0;

            // A coin shortfall of 600 shows only the coin list with its one pack and keeps the
            // callback until the need is met.
            popup.Show(Currency.Soft, 600, () => ran++);
            Assert.Equal("600", Label(popup, "_needAmountLabel"));
            Assert.Equal("Not enough coins", Label(popup, "_title"));
            Assert.False(popup.transform.Find("hard").gameObject.activeSelf);
            Assert.Equal(new[] { true }, Packs(popup, "soft"));

            // Diamonds do not close the coin popup; reaching 600 coins closes it and runs the
            // callback once.
            App.User.HardCurrency += 1000;
            EngineLoop.Run(0.5f);
            Assert.True(popup.gameObject.activeSelf);
            App.User.SoftCurrency = 600;
            EngineLoop.Run(0.5f);
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal(1, ran);
        }

        [Fact]
        public void NotEnoughEnergyGivesOneByVideoAsksFriendsForEnergyAndAutoStartsTheMissionOnlyWhileShown()
        {
            FB.LogInTestUser();
            FB.AddTestFriend("1", "Ann");
            StartGame();
            var shop = new Shop();
            var go = Inspector.Prefab("NotEnoughEnergy", typeof(UINotEnoughEnergy));
            var popup = go.GetComponent<UINotEnoughEnergy>();
            var video = Child<Button>(popup, "Video");
            var dim = video.gameObject.AddComponent<CanvasGroup>();
            Inspector.Set(popup, "_hardCurrencyWatchVideoButton", video);
            Inspector.Set(popup, "_menu", shop.Menus);
            Inspector.Set(popup, "_friendMenuScreen", shop.FriendsScreen);
            Inspector.Set(popup, "_uiFriendMenu", shop.Friends);
            Inspector.Set(popup, "_giftPopup", shop.Gift);
            // Energy starts at 3, and a video is loaded before the popup opens.
            App.User.Energy = 3;
            AppLovin.CompleteLoads(true);
            EngineLoop.Frame(0.1f);

            popup.ShowNotEnoughEnergy();
            // The mission would start automatically while this popup is shown, and the video
            // button is at full alpha.
            Assert.True(popup.ShouldAutoStartMission);
            Assert.Equal(1f, dim.alpha);
            popup.WatchVideo();
            EngineLoop.Frame(0.1f);
            // The video gives one energy, 3 to 4, then dims the button to alpha 0.3 and disables
            // it.
            Assert.Equal(4, App.User.Energy);
            Assert.Equal("_iconEnergy 1", Gift(shop.Gift));
            Assert.Equal(0.3f, dim.alpha);
            Assert.False(video.interactable);

            // Asking friends switches to the friends screen, where Ann's row asks for energy.
            // Leaving the popup clears the automatic mission start.
            popup.AskForEnergy();
            Assert.Same(shop.FriendsScreen, shop.Menus.CurrentScreen);
            EngineLoop.Run(0.5f);
            Assert.Equal("Ann --E", shop.Asked());
            Assert.False(popup.ShouldAutoStartMission);
        }

        [Fact]
        public void APageOfMoreThanThreeItemsShowsTheArrowsItsScrollAllowsAndOpensAtItsStart()
        {
            var page = Page(Inspector.Prefab("Shop").transform, "Page");
            var grid = page.transform.Find("List/Grid");
            // Four items, one more than three, let the page scroll.
            for (int i = 0; i < 4; i++) Child(grid, "Item" + i);
            var left = Child(page, "Left");
            var right = Child(page, "Right");
            Inspector.Set(page, "_leftArrow", left);
            Inspector.Set(page, "_rightArrow", right);
            var scrollbar = page.GetComponentInChildren<Scrollbar>(true);
            page.transform.parent.gameObject.SetActive(true);

            var shown = new List<string>();
            foreach (var value in new[] { 0f, 0.5f, 0.95f })
            {
                scrollbar.value = value;
                EngineLoop.Frame(0.1f);
                shown.Add((left.activeSelf ? "<" : "-") + (right.activeSelf ? ">" : "-"));
            }
            // The arrows follow the scrollbar: at 0 only the right arrow shows, at 0.5 both, and
            // at 0.95 only the left.
            Assert.Equal(new[] { "->", "<>", "<-" }, shown);
            page.Show(false);
            page.Show(true);
            // Hiding and showing the page again resets the scrollbar to its start.
            Assert.Equal(0f, scrollbar.value);
        }
    }
}
