/*
 * Builds small Unity object trees by hand for the social screens, wires them into their components
 * by field name, and drives them through the running app to check what the player sees: labels,
 * marks, toasts and currency. Every test starts the game with StartGame, and most also arrange a
 * signed-in user, friends or incoming requests before that call. The helpers return the pieces
 * each test reads back, such as a toast label, a friends grid row or the mail messages. Remote
 * settings are written to a file with Config, and App.Restart with EngineLoop.Run checks what
 * outlives a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Facebook.Unity;
using Sniper.Server;
using Sniper.UI.Menus;
using TelneDor.Core;
using TelneDor.Menu;
using TelneDor.Services;
using TelneDor.Services.SocialNetworking;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sniper.Tests
{
    /// <summary>The Facebook button and user, the friends screen, mail, the social panel and the player's name.</summary>
    public class SocialTests : EngineTest
    {
        /// <summary>
        /// Names of the reward icons on a gift cell. GiftPopup makes one child per name, and Gift
        /// takes the single active one, so a name missing here could never be matched.
        /// </summary>
        static readonly string[] Icons = { "_iconCoin", "_iconDiamonds", "_iconEnergy", "_iconSpin", "_iconPowerSlowMotion", "_iconPowerPrecision", "_iconPowerSpotter", "_iconWeapon" };

        /// <summary>
        /// Makes a named object with the given components and parents it under the given
        /// component's transform. No layout is applied.
        /// </summary>
        static GameObject Child(Component parent, string name, params Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent.transform);
            return go;
        }

        /// <summary>
        /// Every object made here gets a RectTransform, so asking for RectTransform itself returns
        /// that one instead of adding a second.
        /// </summary>
        static T Child<T>(Component parent, string name) where T : Component
        {
            var go = Child(parent, name, typeof(RectTransform));
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>
        /// One Text child serves as both the message object and its label, so tests read the latest
        /// toast from the returned label's text.
        /// </summary>
        static Text Toast()
        {
            var go = Inspector.Prefab("MessagePopup", typeof(UIMessagePopup));
            var label = Child<Text>(go.transform, "Label");
            Inspector.Set(go.GetComponent<UIMessagePopup>(), "messageObject", label.gameObject);
            Inspector.Set(go.GetComponent<UIMessagePopup>(), "labelMessage", label);
            go.SetActive(true);
            return label;
        }

        /// <summary>
        /// Parents the popup under a new object holding a UIWindowManager. Its cell template gets
        /// one child per icon name and a Count text, which Gift reads back.
        /// </summary>
        static UIGiftConfirmationPopup GiftPopup()
        {
            var go = Inspector.Prefab("GiftPopup", typeof(UIGiftConfirmationPopup));
            go.transform.SetParent(new GameObject("Popups").AddComponent<UIWindowManager>().transform);
            var cell = Child(go.transform, "Cell", typeof(UIGiftConfirmationCell)).GetComponent<UIGiftConfirmationCell>();
            foreach (var icon in Icons) Inspector.Set(cell, icon, Child(cell, icon));
            Inspector.Set(cell, "_attachmentCount", Child<Text>(cell, "Count"));
            var popup = go.GetComponent<UIGiftConfirmationPopup>();
            Inspector.Set(popup, "_cellTemplate", cell);
            return popup;
        }

        /// <summary>
        /// GetComponentsInChildren skips inactive objects, and both Single calls throw unless
        /// exactly one active cell and exactly one active icon exist. The result then looks like
        /// "_iconDiamonds 10".
        /// </summary>
        static string Gift(UIGiftConfirmationPopup popup)
        {
            var cell = popup.GetComponentsInChildren<UIGiftConfirmationCell>().Single();
            return Icons.Single(i => cell.transform.Find(i).gameObject.activeSelf) + " " + cell.transform.Find("Count").GetComponent<Text>().text;
        }

        /// <summary>
        /// Joins each key and value with a space and the pairs with ", ", for example "2
        /// GiftEnergy, 1 GiftCoins". With no entries the result is an empty string.
        /// </summary>
        static string Sent()
        {
            return string.Join(", ", FB.SentRequests.Select(r => r.Key + " " + r.Value));
        }

        /// <summary>
        /// Writes the JSON as the remote config file under DataPath. The first test writes it
        /// between building two buttons and expects different results, so the setting has to be in
        /// place before the component that reads it is built.
        /// </summary>
        void Config(string json)
        {
            File.WriteAllText(Path.Combine(DataPath, RemoteConfig.FileName), json);
        }

        /// <summary>
        /// Returns a screen whose _windows list holds the given windows in order.
        /// </summary>
        static UIScreen Screen(string name, params UIWindow[] windows)
        {
            var screen = new GameObject(name).AddComponent<UIScreen>();
            Inspector.Set(screen, "_windows", windows.ToList());
            return screen;
        }

        /// <summary>
        /// Sets all fields before SetActive(true), so the button's start-up code sees its reward,
        /// connect position and gift popup. The reward object goes back out so tests can check
        /// whether it is shown.
        /// </summary>
        static UIFacebookButton FacebookButton(UIGiftConfirmationPopup gift, out GameObject reward)
        {
            var go = Inspector.Prefab("FacebookButton", typeof(Button), typeof(UIFacebookButton));
            var button = go.GetComponent<UIFacebookButton>();
            Inspector.Set(button, "_reward", reward = Child(button, "Reward"));
            Inspector.Set(button, "_connectPosition", Child(button, "Connect").transform);
            Inspector.Set(button, "_giftPopup", gift);
            go.SetActive(true);
            return button;
        }

        [Fact]
        public void TheFacebookButtonLogsTheReadiedUserInGivesTenDiamondsOnceAndHidesWhenLoggedInOrDisabled()
        {
            // Facebook disabled in config must hide the button at once. Config is then reset to
            // "{}" so the second button is shown.
            StartGame();
            Config("{\"Facebook\": {\"Enabled\": false}}");
            var gift = GiftPopup();
            Assert.False(FacebookButton(gift, out _).gameObject.activeSelf);
            Config("{}");
            var toast = Toast();
            var button = FacebookButton(gift, out var reward);
            // The balance is taken before any click so the later checks measure exactly the
            // 10-diamond reward.
            int hard = App.User.HardCurrency;

            // No user has been readied yet, so this click must change nothing: the button and
            // reward stay visible, there is no login, no currency and no toast.
            button.GetComponent<Button>().onClick.Invoke();
            Assert.True(button.gameObject.activeSelf && reward.activeSelf);
            Assert.False(gift.gameObject.activeSelf || App.Facebook.IsLoggedIn);
            Assert.Equal(hard, App.User.HardCurrency);
            Assert.Empty(toast.text);

            FB.ReadyTestUser("100", "Player");
            // With a user ready the click logs in, shows the toast, hides the button and reward,
            // and opens the gift popup with the 10 diamonds.
            button.GetComponent<Button>().onClick.Invoke();
            Assert.Equal("Player", App.Facebook.LocalUser.Name);
            Assert.Equal("Login Succeeded!", toast.text);
            Assert.False(button.gameObject.activeSelf || reward.activeSelf);
            Assert.Equal(hard + 10, App.User.HardCurrency);
            Assert.Equal("_iconDiamonds 10", Gift(gift));
            // The event values are currency kind, source, amount and new balance. With a starting
            // balance of 50 this reads "Hard FacebookLogin 10 60".
            var variation = FB.AppEvents.Single(e => e.Key == "CurrencyVariation").Value;
            Assert.Equal("Hard FacebookLogin 10 " + (hard + 10), string.Join(" ", variation.Values));

            // After a restart a new button and popup are built. The balance stays at hard + 10 and
            // the reward stays hidden, so the one-time reward is remembered across the restart.
            App.Restart(0);
            EngineLoop.Run(0.5f);
            gift = GiftPopup();
            FacebookButton(gift, out reward);
            Assert.Equal(hard + 10, App.User.HardCurrency);
            Assert.False(reward.activeSelf || gift.gameObject.activeSelf);
        }

        [Fact]
        public void TheFacebookUserShowsThePlayersPictureAndNetworkName()
        {
            // The user is logged in before StartGame, so the app has its local user from the
            // start.
            FB.LogInTestUser("100", "Player");
            StartGame();
            var go = Inspector.Prefab("FacebookUser", typeof(UIFacebookUser));
            var avatar = Child<RawImage>(go.transform, "Avatar");
            var name = Child<Text>(go.transform, "Name");
            Inspector.Set(go.GetComponent<UIFacebookUser>(), "_userAvatar", avatar);
            Inspector.Set(go.GetComponent<UIFacebookUser>(), "_userName", name);
            go.SetActive(true);

            Assert.Equal("Player", App.Facebook.LocalUser.Name);
            Assert.NotNull(avatar.texture);
            Assert.Same(App.Facebook.LocalUser.Picture, avatar.texture);
            // The network name, not "Player", is expected in the label, and it must equal the
            // network user's name.
            Assert.StartsWith("Sniper", name.text);
            Assert.Equal(App.NetworkUser.UserName, name.text);
        }

        /// <summary>
        /// Builds the friends menu with a grid and a cell prefab. Each gift group on the prefab has
        /// S, H and E children, which Row reads in that order.
        /// </summary>
        internal static UIFriendsMenu FriendsMenu()
        {
            var go = Inspector.Prefab("Friends", typeof(UIFriendsMenu));
            var menu = go.GetComponent<UIFriendsMenu>();
            Inspector.Set(menu, "_grid", Child<RectTransform>(menu, "Grid"));
            var cell = Inspector.Prefab("FriendCell", typeof(UIFriendCell)).GetComponent<UIFriendCell>();
            Inspector.Set(cell, "picture", Child<RawImage>(cell, "Picture"));
            Inspector.Set(cell, "labelName", Child<Text>(cell, "Name"));
            foreach (var group in new[] { "sentGiftGroup", "requestGiftGroup" })
            {
                var groupObject = Child(cell, group);
                // Sibling order S, H, E fixes the three letters Row prints. "--E" means only E is
                // active.
                foreach (var item in new[] { "S", "H", "E" }) Child(groupObject.transform, item);
                Inspector.Set(cell, group, groupObject);
            }
            Inspector.Set(cell, "timeLeftGroup", Child(cell, "timeLeftGroup"));
            Inspector.Set(cell, "labelTimeLeft", Child<Text>(cell, "Time"));
            Inspector.Set(menu, "_cellPrefab", cell);
            return menu;
        }

        static UIFriendCell Cell(UIFriendsMenu menu, int index)
        {
            // Cells are read in grid order. Finding "Grid" relies on the name given to the child
            // when the menu was built.
            return menu.transform.Find("Grid").GetChild(index).GetComponent<UIFriendCell>();
        }

        /// <summary>"Ann ask --E": the friend, the group shown with its items, or the wait.</summary>
        static string Row(UIFriendCell cell)
        {
            var t = cell.transform;
            // Prints each child of a group by name if it is active and "-" if not, in sibling
            // order.
            Func<string, string> items = group => string.Concat(t.Find(group).Cast<Transform>().Select(c => c.gameObject.activeSelf ? c.name : "-"));
            // Each visible group adds its part, so a waiting friend reads "Ann wait 1 s" and a
            // friend open to gifts reads "Bob sent SHE".
            return t.Find("Name").GetComponent<Text>().text
                + (t.Find("sentGiftGroup").gameObject.activeSelf ? " sent " + items("sentGiftGroup") : "")
                + (t.Find("requestGiftGroup").gameObject.activeSelf ? " ask " + items("requestGiftGroup") : "")
                + (t.Find("timeLeftGroup").gameObject.activeSelf ? " wait " + t.Find("Time").GetComponent<Text>().text : "");
        }

        [Fact]
        public void FriendsAreAskedAndSentGiftsWithinTheDailyAllowanceAndTheWaitPerFriend()
        {
            FB.LogInTestUser();
            FB.AddTestFriend("1", "Ann");
            FB.AddTestFriend("2", "Bob");
            StartGame();
            // Two asks and one gift per day. WaitHours 0.0003 is 0.0003 × 3600 = 1.08 seconds of
            // wait per friend, short enough to run out during the test.
            Config("{\"FacebookGifts\": {\"RequestsPerDay\": 2, \"GiftsPerDay\": 1, \"WaitHours\": 0.0003}}");
            var toast = Toast();
            var menu = FriendsMenu();

            // The ask mode is chosen before Show, so the rows come up offering energy only.
            menu.AskForFriend(UIFriendRequestType.AskFor, UIFreiendRequestObjectType.Energy);
            menu.Show();
            Assert.Equal(new[] { "Ann ask --E", "Bob ask --E" }, new[] { Row(Cell(menu, 0)), Row(Cell(menu, 1)) });
            // The first ask sends "1 SendEnergy" and leaves one ask for today.
            Cell(menu, 0).OnRequestEnergy();
            Assert.Equal("1 SendEnergy", Sent());
            Assert.Equal("Sent! 1 left today.", toast.text);
            EngineLoop.Frame(0.1f);
            // The label may read 1 or 2 seconds, because 1.08 s less the 0.1 s frame rounds either
            // way.
            Assert.Matches("^Ann wait [12] s$", Row(Cell(menu, 0)));
            Cell(menu, 0).OnRequestEnergy();
            Assert.Equal("You can't ask this friend now.", toast.text);
            // Bob is not waiting, so this ask uses up the last one for the day.
            Cell(menu, 1).OnRequestEnergy();
            Assert.Equal("Sent! No requests left to send today.", toast.text);

            // Sleeping 1.2 s outlasts Ann's 1.08 s wait, so her row offers asking again. The daily
            // limit still refuses her, and the count stays at two sends.
            Thread.Sleep(1200);
            EngineLoop.Frame(0.1f);
            Assert.Equal("Ann ask --E", Row(Cell(menu, 0)));
            Cell(menu, 0).OnRequestEnergy();
            Assert.Equal("You can't ask this friend now.", toast.text);
            Assert.Equal(2, FB.SentRequests.Count);

            // In send mode Bob shows all three gifts even though he was just asked, so gift waits
            // are kept apart from ask waits.
            menu.AskForFriend(UIFriendRequestType.Sent, UIFreiendRequestObjectType.All);
            Assert.Equal("Bob sent SHE", Row(Cell(menu, 1)));
            // Ann's coin gift uses the single daily gift and starts her wait. Bob is then refused,
            // leaving three sends in all.
            Cell(menu, 0).OnSendSoftcurrency();
            Assert.Equal("1 GiftCoins", FB.SentRequests.Last().Key + " " + FB.SentRequests.Last().Value);
            Assert.Equal("Sent! No gifts left to send today.", toast.text);
            Assert.StartsWith("Ann wait", Row(Cell(menu, 0)));
            Cell(menu, 1).OnSendEnergy();
            Assert.Equal("You can't send this friend a gift now.", toast.text);
            Assert.Equal(3, FB.SentRequests.Count);
        }

        [Fact]
        public void AfterAnAskTheFriendButtonOpensTheFriendsOnGiftRowsAgain()
        {
            FB.LogInTestUser();
            FB.AddTestFriend("1", "Ann");
            StartGame();
            var control = new GameObject("Menus").AddComponent<UIControl>();
            control.ShowScreen(Screen("Main"));
            var menu = FriendsMenu();
            var friendButton = new GameObject("FriendButton").AddComponent<UIFriendButton>();
            Inspector.Set(friendButton, "_friendWindow", Screen("Friends", menu));
            Inspector.Set(friendButton, "_menu", control);

            menu.AskForFriend(UIFriendRequestType.AskFor, UIFreiendRequestObjectType.Energy);
            // The menu is still in ask mode when the button first opens it, so the row offers
            // energy.
            friendButton.OnFriendButtonClicked();
            EngineLoop.Frame(0.1f);
            Assert.Equal("Ann ask --E", Row(Cell(menu, 0)));
            // Going back and opening again shows Ann's row in send mode, so the ask mode does not
            // carry over to the next opening.
            control.BackAction();
            friendButton.OnFriendButtonClicked();
            EngineLoop.Frame(0.1f);
            Assert.Equal("Ann sent SHE", Row(Cell(menu, 0)));
        }

        /// <summary>The mail window in its screen, the mail button that opens it, and the gift popup.</summary>
        class Mail
        {
            /// <summary>
            /// The field initializers run before the constructor body, so Control and Gift already
            /// exist when the constructor wires them into the window and the button.
            /// </summary>
            public readonly UIMailWindow Window;
            public readonly UIControl Control = new GameObject("Menus").AddComponent<UIControl>();
            public readonly UIScreen Screen;
            public readonly Button Button;
            public readonly GameObject Mark, Empty, CollectAll, SendAll;
            public readonly RectTransform Grid;
            public readonly UIMailItemPopup Popup;
            public readonly UIGiftConfirmationPopup Gift = GiftPopup();

            /// <summary>
            /// Builds the mail window inside a scroll view whose content is Grid, with a centring
            /// helper, a hidden cell template, an item popup and the info groups. It then builds
            /// the mail button that opens Screen through Control.
            /// </summary>
            public Mail()
            {
                var go = Inspector.Prefab("Mail", typeof(UIMailWindow));
                Window = go.GetComponent<UIMailWindow>();
                var scroll = Child<ScrollRect>(Window, "Scroll");
                scroll.content = Grid = Child<RectTransform>(scroll, "Grid");
                var center = scroll.gameObject.AddComponent<UIScrollToMiddle>();
                Inspector.Set(center, "_scrollView", scroll);
                Inspector.Set(center, "_isClone", true);
                var cell = new GameObject("MailCell", typeof(RectTransform));
                // The template starts inactive, and Messages reads only the active children of the
                // grid.
                cell.SetActive(false);
                var mailCell = cell.AddComponent<UIMailCell>();
                Inspector.Set(mailCell, "_picture", Child<RawImage>(mailCell, "Picture"));
                Inspector.Set(mailCell, "_labelMessage", Child<Text>(mailCell, "Message"));
                Inspector.Set(mailCell, "_clickOn", Child(mailCell, "ClickOn"));
                Popup = Child<UIMailItemPopup>(Window, "MailPopup");
                Inspector.Set(Popup, "_labelMessage", Child<Text>(Popup, "Message"));
                Inspector.Set(Popup, "_labelButton", Child<Text>(Popup, "Button"));
                Inspector.Set(Window, "mailInfoGroup", Child(Window, "Info"));
                Inspector.Set(Window, "emptyInfoGroup", Empty = Child(Window, "Empty"));
                Inspector.Set(Window, "grid", Grid);
                Inspector.Set(Window, "buttonSendAll", SendAll = Child(Window, "SendAll"));
                Inspector.Set(Window, "buttonCollectAll", CollectAll = Child(Window, "CollectAll"));
                Inspector.Set(Window, "mailCellPrefab", cell);
                Inspector.Set(Window, "mailPopup", Popup);
                Inspector.Set(Window, "feedBackPopup", Gift);
                Inspector.Set(Window, "rectCenter", center);
                Inspector.Set(Window, "_noReadPanel", Child(Window, "NoRead"));
                // Qualified with the class name because inside Mail the name Screen refers to the
                // field being assigned.
                Screen = SocialTests.Screen("Mail", Window);

                var button = Inspector.Prefab("MailButton", typeof(Button), typeof(UIMailButton));
                var mailButton = button.GetComponent<UIMailButton>();
                Inspector.Set(mailButton, "mark", Mark = Child(mailButton, "Mark"));
                Inspector.Set(mailButton, "control", Control);
                Inspector.Set(mailButton, "mailScreen", Screen);
                // The button is activated only after mark, control and screen are set, so its mark
                // reflects waiting mail as soon as it exists.
                button.SetActive(true);
                Button = button.GetComponent<Button>();
            }

            public string[] Messages()
            {
                // Returns the message text of each active cell in grid order.
                return Grid.Cast<Transform>().Where(c => c.gameObject.activeSelf).Select(c => c.Find("Message").GetComponent<Text>().text).ToArray();
            }
        }

        [Fact]
        public void MailListsGiftsThenAsksCollectsAllAndAnswersAnAsk()
        {
            FB.LogInTestUser();
            FB.AddTestFriend("1", "Ann");
            FB.AddTestFriend("2", "Bob");
            // Ann's request is a gift and Bob's is an ask. Only the gift counts toward GiftCount.
            FB.SendTestRequest("1", "GiftCoins");
            FB.SendTestRequest("2", "SendEnergy");
            StartGame();
            var toast = Toast();
            var mail = new Mail();
            Assert.True(mail.Mark.activeSelf);

            mail.Button.onClick.Invoke();
            EngineLoop.Frame(0.1f);
            Assert.Same(mail.Screen, mail.Control.CurrentScreen);
            Assert.Equal(new[] { "Ann sent you Coins.", "Bob asks you for Energy." }, mail.Messages());
            Assert.Equal(1, App.FacebookGiftsManager.GiftCount);
            Assert.True(mail.CollectAll.activeSelf && mail.SendAll.activeSelf);

            // Clicking Bob's ask opens the popup with his message and a Send button, and marks the
            // cell as clicked.
            mail.Grid.GetChild(1).GetComponent<UIMailCell>().OnClicked();
            Assert.Equal("Bob asks you for Energy.", mail.Popup.transform.Find("Message").GetComponent<Text>().text);
            Assert.Equal("Send", mail.Popup.transform.Find("Button").GetComponent<Text>().text);
            Assert.True(mail.Grid.GetChild(1).Find("ClickOn").gameObject.activeSelf);
            // Answering the ask sends energy to Bob. With no config, 10 daily sends less this one
            // leaves "9 left today", and Bob's row is removed.
            mail.Popup.OnButtonClicked();
            Assert.Equal("2 GiftEnergy", Sent());
            Assert.Equal("Sent! 9 left today.", toast.text);
            Assert.Equal(new[] { "Ann sent you Coins." }, mail.Messages());
            Assert.False(mail.SendAll.activeSelf);

            long soft = App.User.SoftCurrency;
            // Collecting Ann's coins adds 100, shows them in the gift popup and also sends coins
            // back to Ann. Afterwards no requests remain, the empty group shows and the mark
            // hides.
            mail.Window.OnCollectAll();
            Assert.Equal(soft + 100, App.User.SoftCurrency);
            Assert.Equal("_iconCoin 100", Gift(mail.Gift));
            Assert.Equal("2 GiftEnergy, 1 GiftCoins", Sent());
            Assert.Equal(0, App.FacebookGiftsManager.TotalRequestCount);
            Assert.True(mail.Empty.activeSelf);
            Assert.False(mail.Mark.activeSelf);
        }

        [Fact]
        public void MailShowsAtMostTwentyCells()
        {
            FB.LogInTestUser();
            // 22 incoming gifts, so the grid has to drop some rows.
            for (int i = 0; i < 22; i++) FB.SendTestRequest("1", "GiftEnergy");
            StartGame();
            var mail = new Mail();
            mail.Button.onClick.Invoke();
            EngineLoop.Frame(0.1f);
            // Only 20 cells are shown, while the manager still counts all 22 gifts.
            Assert.Equal(20, mail.Messages().Length);
            Assert.Equal(22, App.FacebookGiftsManager.GiftCount);
        }

        [Fact]
        public void ReceivedMailWaitsAndAllowancesAreKeptAfterARestartAndOtherRequestsAreIgnored()
        {
            FB.LogInTestUser();
            FB.AddTestFriend("1", "Ann");
            // One gift, one ask and one "invite". The counts after the restart (one gift, one
            // request) show that the invite is ignored.
            FB.SendTestRequest("1", "GiftDiamond");
            FB.SendTestRequest("1", "SendCoins");
            FB.SendTestRequest("1", "invite");
            StartGame();
            // The ask made before the restart must still hold after it.
            App.FacebookGiftsManager.RequestEnergy("1", null);

            App.Restart(0);
            EngineLoop.Run(0.5f);
            var gifts = App.FacebookGiftsManager;
            Assert.Equal(1, gifts.GiftCount);
            Assert.Equal(1, gifts.RequestCount);
            Assert.False(gifts.IsAvailableRequest("1"));
            // The ask to Ann leaves her unavailable for more than 23 hours and leaves 9 asks for
            // today. Gifts to her are not waiting, which shows as DateTime.MinValue.
            Assert.True(gifts.NextAvailableRequest("1") > AppDateTime.UtcNow.AddHours(23));
            Assert.Equal(9, gifts.AvailableRequestsCount);
            Assert.Equal(DateTime.MinValue, gifts.NextAvailableGift("1"));
            // Claiming returns Ann's diamond as one hard currency. A second claim returns null
            // because the gift is used up.
            var gift = gifts.ClaimGift("1");
            Assert.Equal(GiftType.HardCurrency + " 1", gift.GiftType + " " + gift.Count);
            Assert.Null(gifts.ClaimGift("1"));
        }

        [Fact]
        public void TheSocialPanelSlidesMarksWaitingMailOrUnseenOptionsAndOpensOptionsAndFriends()
        {
            StartGame();
            var control = new GameObject("Menus").AddComponent<UIControl>();
            var options = Screen("Options");
            // Builds a fresh social panel wired to the current control and options screen, so it
            // can be rebuilt after the restart.
            Func<UISocialWindow> panel = () =>
            {
                var go = Inspector.Prefab("Social", typeof(UISocialWindow));
                var social = go.GetComponent<UISocialWindow>();
                foreach (var field in new[] { "_mark", "_closeSprite", "_openSprite" }) Inspector.Set(social, field, Child(social, field));
                Inspector.Set(social, "_menu", control);
                Inspector.Set(social, "_optionScreen", options);
                // 300 is the x position the Slide transform reaches when the panel is open, and it
                // returns to 0 when closed.
                Inspector.Set(social, "_aniToXPo", 300f);
                Inspector.Set(social, "_animation", Child(social, "Slide").transform);
                Inspector.Set(social, "_rewardIconMaterial", Child<Image>(social, "RewardIcon"));
                go.SetActive(true);
                return social;
            };
            Func<UISocialWindow, GameObject> optionButton = social =>
            {
                var go = Inspector.Prefab("OptionButton", typeof(Button), typeof(UIOptionButton));
                var button = go.GetComponent<UIOptionButton>();
                Inspector.Set(button, "_mark", Child(button, "Mark"));
                Inspector.Set(button, "_optionBtn", go.GetComponent<Button>());
                Inspector.Set(button, "_socialWindow", social);
                go.SetActive(true);
                return go;
            };
            var window = panel();
            var slide = window.transform.Find("Slide");
            // Options have not been seen yet, so the panel mark is on even without mail.
            Assert.True(window.transform.Find("_mark").gameObject.activeSelf);

            window.OpenClick();
            // Half a second of frames lets the slide finish before its position is checked to
            // three decimal places.
            EngineLoop.Run(0.5f);
            Assert.Equal(300f, slide.localPosition.x, 3);
            Assert.True(window.transform.Find("_closeSprite").gameObject.activeSelf);
            window.CloseClick();
            EngineLoop.Run(0.5f);
            Assert.Equal(0f, slide.localPosition.x, 3);
            Assert.True(window.transform.Find("_openSprite").gameObject.activeSelf);

            var option = optionButton(window);
            Assert.True(option.transform.Find("Mark").gameObject.activeSelf);
            // Clicking the option button opens the options screen. Toggling the panel off and on
            // reruns its start-up, after which its mark is gone.
            option.GetComponent<Button>().onClick.Invoke();
            Assert.Same(options, control.CurrentScreen);
            window.gameObject.SetActive(false);
            window.gameObject.SetActive(true);
            Assert.False(window.transform.Find("_mark").gameObject.activeSelf);

            // The user logs in and an incoming ask is added before the restart, so waiting mail
            // exists afterwards.
            FB.LogInTestUser();
            FB.SendTestRequest("1", "SendCoins");
            App.Restart(0);
            EngineLoop.Run(0.5f);
            control = new GameObject("Menus").AddComponent<UIControl>();
            window = panel();
            // The option mark stays off after the restart, so the seen options are remembered. The
            // panel mark is on again, this time because of the waiting mail.
            Assert.False(optionButton(window).transform.Find("Mark").gameObject.activeSelf);
            Assert.True(window.transform.Find("_mark").gameObject.activeSelf);

            var friends = Screen("Friends", FriendsMenu());
            var friendButton = new GameObject("FriendButton").AddComponent<UIFriendButton>();
            Inspector.Set(friendButton, "_friendWindow", friends);
            Inspector.Set(friendButton, "_menu", control);
            friendButton.OnFriendButtonClicked();
            Assert.Same(friends, control.CurrentScreen);
        }

        [Fact]
        public void ThePlayerNameIsRegisteredOnceAndAServerErrorIsReported()
        {
            StartGame();
            var results = new List<string>();
            // Each result reads success, server error and name, for example "False True " followed
            // by the name.
            Action<bool, bool, string> registered = (success, serverError, name) => results.Add(success + " " + serverError + " " + name);
            // The handler is static, so it is removed in finally to keep it from collecting
            // results in other tests.
            PlayerNameInteractor.OnPlayerNameRegistered += registered;
            try
            {
                var name = App.NetworkUser.UserName;
                var interactor = new GameObject("Name").AddComponent<PlayerNameInteractor>();
                // With the server failing, the attempt reports failure with a server error and
                // leaves the user unregistered.
                GameServer.ServerError = true;
                interactor.TryRegisterName();
                Assert.Equal("False True " + name, results.Last());
                Assert.False(App.NetworkUser.Registered);

                GameServer.ServerError = false;
                // With the server working, registration succeeds and the server stores the name
                // under the user's id.
                interactor.TryRegisterName();
                Assert.Equal("True False " + name, results.Last());
                Assert.Equal(name, GameServer.Players[App.Instance.UserId]);

                App.Restart(0);
                EngineLoop.Run(0.5f);
                // After the restart the server is failing again, yet the new attempt reports
                // success. The third result shows the registration was kept across the restart.
                GameServer.ServerError = true;
                new GameObject("Name").AddComponent<PlayerNameInteractor>().TryRegisterName();
                Assert.Equal("True False " + name, results.Last());
                Assert.Equal(3, results.Count);
            }
            finally
            {
                PlayerNameInteractor.OnPlayerNameRegistered -= registered;
            }
        }
    }
}
