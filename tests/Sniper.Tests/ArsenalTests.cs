/*
 * Builds the menus scene's arsenal, hub, bullet-skin row and pack pin from bare prefabs, setting
 * their private fields by name through Inspector, Fields, Wire and Child. It then drives them as
 * taps would and reads back labels, shown objects and currency. Arsenal() is the shared builder,
 * and OpenOn adds the game start and a selected weapon. The buy tests then go through the buy
 * panel, the confirmation and the thanks window. Several tests quit, reset and start again to show
 * that owned, equipped and selected items are read back from the save. Discount timers are checked
 * with the local time zone switched by LocalTimeZone.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using Player.Mod.UI;
using Sniper.UI.Menus;
using Sniper.UI.Menus.Arsenal;
using Sniper.UI.Menus.BulletSkin;
using Sniper.UI.Menus.Buy;
using Store;
using UnityEngine;
using UnityEngine.UI;
using WeaponDatas;
using Xunit;
using static Sniper.Tests.StoreTests;
using static Sniper.Tests.WeaponTests;

namespace Sniper.Tests
{
    /// <summary>The arsenal, the hub, the bullet skins' rows and the mall's pack pins as the menus scene holds them.</summary>
    public class ArsenalTests : EngineTest
    {
        /// <summary>The arsenal window with its row template (a toggle with the weapon's labels, badges, progress and discount),
        /// its buy panel holding the buy confirmation, and the weapon's thanks with its 3D view.</summary>
        internal static UIArsenal Arsenal()
        {
            // The row template takes its own Toggle and the text key that its discount label is
            // formatted with.
            var row = Inspector.Prefab("Row", typeof(UIArsenalWeaponToggle)).GetComponent<UIArsenalWeaponToggle>();
            Fields(row, "_toggle", row.GetComponent<Toggle>(), "_discountText", "DiscountPercentFormat");
            var arsenal = Inspector.Prefab("Arsenal", typeof(UIArsenal)).GetComponent<UIArsenal>();
            // The not-enough-currency window is parented under the arsenal so
            // GetComponentInChildren(true) finds it while inactive. The buy panel gets it along
            // with a title Text.
            var notEnough = Inspector.Prefab("NotEnoughCurrency", typeof(UIBuyNotEnoughCurrency));
            notEnough.transform.SetParent(arsenal.transform);
            var panel = Fields(BuyPanel(arsenal.transform), "_titleLabel", Child<Text>("Title", arsenal.transform), "_notEnoughCurrency", Wire(notEnough.GetComponent<UIBuyNotEnoughCurrency>()));
            // The confirmation sits under the buy panel, inside the arsenal, where Confirmation()
            // searches for it even when it is inactive.
            Wire(Inspector.Prefab("Confirmation", typeof(UIBuyConfirmation)).GetComponent<UIBuyConfirmation>()).transform.SetParent(panel.transform);
            var thanks = Wire(Inspector.Prefab("WeaponThanks", typeof(UIBuyWeaponThanks)).GetComponent<UIBuyWeaponThanks>());
            var view = Inspector.Prefab("Weapon3DView", typeof(Weapon3DView));
            view.transform.SetParent(thanks.transform);
            // The 3D view is given both the thanks window and the arsenal. The thanks window gets
            // the view and its title tween.
            Fields(thanks, "_titleAim", Child<DOTweenAnimation>("TitleAim", thanks.transform), "_3dView", Fields(Wire(view.GetComponent<Weapon3DView>()), "_weaponThanks", thanks, "_arsenal", arsenal));
            // The arsenal itself is wired last, after its row template, buy panel and thanks
            // window are set.
            return Wire(Fields(arsenal, "_weaponToggle", Wire(row), "_buyPanel", panel, "_buyWeaponThanks", thanks));
        }

        /// <summary>The game started and the arsenal open on the weapon.</summary>
        static UIArsenal OpenOn(string weapon)
        {
            StartGame();
            var arsenal = Arsenal();
            arsenal.gameObject.SetActive(true);
            // The selection decides which weapon BuySoft, BuyHard and the confirmation act on.
            arsenal.SelectWeapon = Weapon(weapon);
            return arsenal;
        }

        static UIBuyConfirmation Confirmation(UIArsenal arsenal)
        {
            return arsenal.GetComponentInChildren<UIBuyConfirmation>(true);
        }

        internal static UIArsenalWeaponToggle Row(UIArsenal arsenal, string weapon)
        {
            // Single throws unless exactly one row shows the weapon, so a missing or doubled row
            // fails the test here.
            return arsenal.GetComponentsInChildren<UIArsenalWeaponToggle>().Single(r => r.Data.name == weapon);
        }

        /// <summary>The hub, opened: a tab pin per menu on its screens, and the badges of delivered upgrades.</summary>
        internal static UIHub Hub(out UIControl control)
        {
            var go = Inspector.Prefab("Hub", typeof(UIHub));
            var hub = Wire(go.GetComponent<UIHub>());
            // Each of the four screens is named after the hub field it fills, so the loop below
            // can set that field by the screen's name.
            var screens = new[] { "_mission", "_arsenal", "_upGrades", "_packageObject" }.Select(n => Screen(n, Window(n))).ToArray();
            control = Control(screens);
            Inspector.Set(hub, "_menus", control);
            for (int i = 0; i < screens.Length; i++) Inspector.Set(hub, screens[i].name, screens[i]);
            // One pin per MenuType value, named after it, with a Toggle whose change calls
            // ToggleValueChanged with that pin. The Task toggle also becomes the hub's
            // _missionToggle.
            foreach (MenuType type in Enum.GetValues(typeof(MenuType)))
            {
                var pin = Inspector.Set(Child<UIMenuTypePin>(type.ToString(), go.transform), "_nowType", type);
                var toggle = pin.gameObject.AddComponent<Toggle>();
                toggle.onValueChanged.AddListener(on => hub.ToggleValueChanged(pin));
                if (type == MenuType.Task) Inspector.Set(hub, "_missionToggle", toggle);
            }
            go.SetActive(true);
            return hub;
        }

        [Fact]
        public void ArsenalRowsShowEachWeaponAndEquipGivesTheSelectedOneReadBackAfterARestart()
        {
            // Puts a 20% promotion on Marksman that expires in three hours and thirty seconds. The
            // extra seconds keep the time left above three hours while the test runs, so the label
            // reads 3h.
            File.WriteAllText(Path.Combine(DataPath, "remote-config.json"), "{\"WeaponSale\":{\"Promotions\":[{\"Items\":[{\"ItemId\":\"" + WeaponSaleTests.MarksmanId
                + "\",\"Discount\":20}],\"ExpireDate\":\"" + DateTime.UtcNow.AddHours(3).AddSeconds(30).ToString("o") + "\"}]}}");
            StartGame();
            // With 500 coins, one upgrade of Hunter's Body part is bought. It appears as 0.2 on
            // Hunter's upgrades slider.
            App.User.SoftCurrency = 500;
            App.Store.Buy(Weapon("Hunter").GetPartUpgrade("Body"), r => { }, Currency.Soft, 1);
            var arsenal = Arsenal();
            // The local zone is switched before the rows are shown, and the expected 3h is
            // unchanged, so the timer does not depend on the local offset.
            LocalTimeZone("Asia/Tokyo");
            arsenal.gameObject.SetActive(true);
            // Reduces a row to one line: title, owned, equipped, region, usable, slider value,
            // discount label and time, and selected. A hidden or off part becomes "-".
            Func<UIArsenalWeaponToggle, string> shown = r => string.Join(" ", Text(r, "_titleLabel"), Shown(r, "_ownedObject") ? "owned" : "-", Shown(r, "_equipIcon") ? "equipped" : "-",
                Text(r, "_regionText"), Shown(r, "_regionCanPlayObject") ? "usable" : "-", r.transform.Find("_upgradesNum").GetComponent<Slider>().value,
                Shown(r, "_discountObject") ? Text(r, "_discountLabel") + " " + Text(r, "_discountTime") : "-", r.Value ? "selected" : "-");

            // The regular list holds only Hunter, owned, and Marksman, promoted. Both are usable
            // from R1.
            Assert.Equal(new[] { "Hunter owned - R1 usable 0.2 - -", "Marksman - - R1 usable 0 20% OFF 3h -" }, arsenal.GetComponentsInChildren<UIArsenalWeaponToggle>().Select(shown));
            // Equipping Marksman, which is not owned, leaves no selected weapon.
            Row(arsenal, "Marksman").Toggle.isOn = true;
            arsenal.Equip();
            Assert.Null(App.User.SelectedWeapon);
            Row(arsenal, "Hunter").Toggle.isOn = true;
            arsenal.Equip();
            Assert.Equal("Hunter owned equipped R1 usable 0.2 - selected", shown(Row(arsenal, "Hunter")));
            // ShowSpecial switches the list to Viper alone, from R2 and not usable yet.
            arsenal.ShowSpecial = true;
            Assert.Equal(new[] { "Viper - - R2 - 0 - -" }, arsenal.GetComponentsInChildren<UIArsenalWeaponToggle>().Select(shown));
            UnityEngine.Object.Destroy(arsenal.gameObject);
            EngineLoop.Run(0.1f);
            // Store's private OrderUpdated event is read by reflection, and a null event counts as
            // empty. Once the arsenal is destroyed and a frame has run, no row may remain
            // subscribed to it.
            var orderUpdated = (Delegate)typeof(Store.Store).GetField("OrderUpdated", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(App.Store);
            Assert.DoesNotContain(orderUpdated?.GetInvocationList() ?? new Delegate[0], d => d.Target is UIArsenalWeaponToggle);

            // After quitting, resetting and starting again, the equipped Hunter is read back as
            // the selected weapon.
            EngineLoop.Quit();
            EngineLoop.Reset();
            StartGame();
            Assert.Same(Weapon("Hunter"), App.User.SelectedWeapon);
        }

        [Fact]
        public void ASoftBuyAsksFirstThenPaysTheDiscountedCostOwnsTheWeaponAndItsThanksEquipsItReadBackAfterARestart()
        {
            var arsenal = OpenOn("Marksman");
            App.User.SoftCurrency = 5000;
            var panel = arsenal.GetComponentInChildren<UIBuyPanel>();

            // BuySoft only opens the confirmation, showing the title and a cost of 4000. No coins
            // are taken until it is confirmed.
            panel.BuySoft();
            Assert.Equal("Marksman 4000", Text(Confirmation(arsenal), "_itemTitle") + " " + Text(Confirmation(arsenal), "_softCurrencyCostLabel"));
            Assert.Equal(5000, App.User.SoftCurrency);
            Confirmation(arsenal).ConfirmPurchase();
            EngineLoop.Run(0.5f);
            // The cost shown in the confirmation is what gets taken: 5000 - 4000 = 1000.
            Assert.Equal(1000, App.User.SoftCurrency);
            Assert.True(Shown(Row(arsenal, "Marksman"), "_ownedObject"));
            Assert.False(panel.gameObject.activeSelf);
            // The thanks window is read from the arsenal's private field and shows the bought
            // weapon's title.
            var thanks = (UIBuyWeaponThanks)typeof(UIArsenal).GetField("_buyWeaponThanks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(arsenal);
            Assert.Equal("Marksman", Text(thanks, "_itemTitleLabel"));
            // Equipping from the 3D view makes Marksman the selected weapon. The restart below
            // reads this back.
            thanks.GetComponentInChildren<Weapon3DView>().OnEquiped();
            Assert.Same(Weapon("Marksman"), App.User.SelectedWeapon);

            EngineLoop.Quit();
            EngineLoop.Reset();
            StartGame();
            Assert.Same(Weapon("Marksman"), App.User.SelectedWeapon);
        }

        [Fact]
        public void ACancelledBuyPaysNothingOneShortOfCoinsOpensNotEnoughCurrencyAndAWeaponAboveTheTierIsWarnedOf()
        {
            var arsenal = OpenOn("Marksman");
            App.User.SoftCurrency = 6000;
            var panel = arsenal.GetComponentInChildren<UIBuyPanel>();
            var notEnough = arsenal.GetComponentInChildren<UIBuyNotEnoughCurrency>(true);

            panel.BuySoft();
            // Cancelling the confirmation takes nothing.
            Confirmation(arsenal).CancelPurchase();
            EngineLoop.Run(0.5f);
            Assert.Equal(6000, App.User.SoftCurrency);
            // 3999 is one coin short of the 4000 cost. Confirming opens the not-enough window,
            // keeps the coins and leaves Marksman unowned.
            App.User.SoftCurrency = 3999;
            panel.BuySoft();
            Confirmation(arsenal).ConfirmPurchase();
            EngineLoop.Run(0.5f);
            Assert.True(notEnough.gameObject.activeSelf);
            Assert.Equal(3999, App.User.SoftCurrency);
            Assert.False(Weapon("Marksman").Owend);

            // Viper's region has not been reached, so BuyHard sets the panel's OverrideTitle to a
            // warning that names Old Town.
            arsenal.SelectWeapon = Weapon("Viper");
            panel.BuyHard();
            Assert.Equal("Viper is used from Old Town on, which you haven't reached yet", panel.OverrideTitle);
        }

        [Fact]
        public void EachHubTabOpensItsScreen()
        {
            StartGame();
            var hub = Hub(out var control);
            // Each pair names a pin and the screen its tab should open. The Task tab opens the
            // package screen, not the mission screen.
            foreach (var tab in new[] { "Arsenal _arsenal", "UpGrades _upGrades", "Package _packageObject", "Task _packageObject" }.Select(t => t.Split(' ')))
            {
                var toggle = hub.transform.Find(tab[0]).GetComponent<Toggle>();
                // The toggle goes off and then on so that its value changes and the listener
                // fires, even if it was already on.
                toggle.isOn = false;
                toggle.isOn = true;
                Assert.Equal(tab[1], control.CurrentScreen.name);
            }
            // With no upgrades delivered, both arrival badges stay hidden.
            Assert.False(Shown(hub, "_upgradesArrivedCurrentWeapon"));
            Assert.False(Shown(hub, "_upgradesArrivedAsenal"));
        }

        [Fact]
        public void ABulletSkinRowShowsItsNameOwnedDiscountAndEquippedSkinKeptAfterARestart()
        {
            StartGame();
            // Single requires the inventory to hold exactly one bullet skin.
            var skin = (BulletSkinData)App.User.Inventory.Single(i => i is BulletSkinData);
            skin.Discount = 0.25f;
            // The thirty extra seconds keep the time left above three hours, so the row reads 3h.
            skin.DiscountExpireDate = DateTime.UtcNow.AddHours(3).AddSeconds(30);
            LocalTimeZone("Asia/Tokyo");
            var go = Inspector.Prefab("SkinRow", typeof(Toggle), typeof(UIBulletSkinToggle));
            var row = Wire(Fields(go.GetComponent<UIBulletSkinToggle>(), "_toggle", go.GetComponent<Toggle>(), "_discountText", "DiscountPercentFormat"));
            go.SetActive(true);
            Func<string> shown = () => string.Join(" ", Text(row, "_bulletSkinName"), Shown(row, "_ownObject") ? "owned" : "-", Shown(row, "_equipIcon") ? "equipped" : "-",
                Shown(row, "_discountObject") ? Text(row, "_discountLabel") + " " + Text(row, "_discountTime") : "-");

            // Assigning Data fills the row: not owned, not equipped, 25% off with 3h left.
            row.Data = skin;
            Assert.Equal("Gold bullets - - 25% OFF 3h", shown());
            App.User.SoftCurrency = 2000;
            // The soft buy takes 2000 - 875 = 1125 coins. Once the skin is owned its discount part
            // is hidden.
            App.Store.Buy(skin, r => { }, Currency.Soft, 1);
            App.User.SelectedBulletSkin = skin;
            // Setting Value turns the row on. With the skin selected, the row shows it as
            // equipped.
            row.Value = true;
            Assert.Equal("Gold bullets owned equipped -", shown());
            Assert.Equal(875, App.User.SoftCurrency);

            EngineLoop.Quit();
            EngineLoop.Reset();
            StartGame();
            // The selected skin's asset name, GoldBullets, is read back after the restart.
            Assert.Equal("GoldBullets", App.User.SelectedBulletSkin.name);
        }

        [Fact]
        public void APackPinShowsAWeaponWithItsTierOrAnItemWithItsAmountAndATapOpensTheArsenalOrTheItemsPopup()
        {
            StartGame();
            // WeaponSaleTests.Mall returns the shopping mall along with its screen control and
            // arsenal, which a tap on the pin opens.
            var mall = WeaponSaleTests.Mall(out var control, out var arsenal);
            var go = Inspector.Prefab("Pin", typeof(RectTransform), typeof(UIGoodsInfoPin));
            var pin = go.GetComponent<UIGoodsInfoPin>();
            var popup = Wire(Inspector.Prefab("ItemPopup", typeof(UIModNotownedPopup)).GetComponent<UIModNotownedPopup>());
            Wire(Fields(pin, "_mount", Child<Text>("Amount", Child<Transform>("AmountBox", go.transform)), "_weaponName", Child<Text>("Name", Child<Transform>("NameBox", go.transform)),
                "_shoppingMall", mall, "_modPopup", popup));
            go.SetActive(true);
            // This object receives the tap. The popup raises its Canvas sortingOrder to 10 while
            // open and sets it back to 0 on dismiss.
            var tapped = new GameObject("Tapped", typeof(Canvas));

            // A weapon pack shows its region number and name, hides the amount, and shows the
            // region object but not the pass.
            pin.Show(new ItemDataPack(Weapon("Viper").UniqueId, 1));
            Assert.Equal("R2 Viper", Text(pin, "_regionNum") + " " + Text(pin, "NameBox/Name"));
            Assert.Equal(new[] { false, true, true, false }, new[] { "AmountBox", "NameBox", "_regionObject", "_regionPass" }.Select(p => Shown(pin, p)));
            // Tapping the weapon switches the mall to the Arsenal screen in special mode, with
            // Viper selected.
            pin.ShowInfo(tapped);
            Assert.Equal("Arsenal", control.CurrentScreen.name);
            Assert.True(arsenal.ShowSpecial);
            Assert.Same(Weapon("Viper"), arsenal.SelectWeapon);

            // A pack of 50 hard currency shows its amount and hides the name and the plus icon.
            pin.Show(new ItemDataPack(RewardInfo.HARDCURRENCYITEMID, 50), true);
            Assert.Equal("50", Text(pin, "AmountBox/Amount"));
            Assert.Equal(new[] { true, false, false }, new[] { "AmountBox", "NameBox", "_plusIcon" }.Select(p => Shown(pin, p)));
            // Tapping an item opens the item popup, titled with that inventory item's Title.
            pin.ShowInfo(tapped);
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal(App.User.Inventory.FindUniqueId(RewardInfo.HARDCURRENCYITEMID).Title, Text(popup, "_modNameLbl"));
            Assert.Equal(10, tapped.GetComponent<Canvas>().sortingOrder);
            popup.Dismiss(true);
            Assert.Equal(0, tapped.GetComponent<Canvas>().sortingOrder);
        }
    }
}
