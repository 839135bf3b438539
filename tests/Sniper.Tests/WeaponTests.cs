/*
 * Tests the weapon upgrade screen, the mission's weapon recommendation, the mission type window,
 * and the weapon data's cost and upgrade rules. It also holds the builders the sale, arsenal and
 * store tests import statically. Wire creates a named child for every empty reference field, and
 * Fields sets named private fields, so Shown and Text can find each part by the field's name.
 * Screen and Control assemble the menu navigation that the tests drive by screen name. Upgrades
 * builds the whole MissionUpgrade screen with a toggle per part, and Open selects a weapon before
 * showing it, because the screen reads the selection when it appears.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Framework;
using Sniper.UI.Menus;
using Sniper.UI.Menus.Buy;
using Sniper.UI.Menus.Mission;
using Sniper.UI.Menus.Weapon;
using Store;
using TelneDor.Menu;
using UnityEngine;
using UnityEngine.UI;
using WeaponDatas;
using Xunit;
using static Sniper.Tests.StoreTests;

namespace Sniper.Tests
{
    /// <summary>The weapons' upgrades as the menus scene holds them: the upgrade screen with its parts, stats and buy area, the mission's recommendation, the mission types, and the weapon data's rules.</summary>
    public class WeaponTests : EngineTest
    {
        /// <summary>
        /// Only fields whose declared type is exactly one of these are created by Wire. Subclasses,
        /// and any other field type, are left for the test to set.
        /// </summary>
        static readonly Type[] Leaves = { typeof(GameObject), typeof(Transform), typeof(RectTransform), typeof(Text), typeof(Image), typeof(RawImage), typeof(Slider), typeof(ParticleSystem), typeof(AudioSource), typeof(Camera) };

        /// <summary>Fills each empty object, label or image field of the component with a child of the field's name, as its prefab holds them.</summary>
        internal static T Wire<T>(T component) where T : Component
        {
            // Walks from the concrete type up to, but not including, MonoBehaviour. DeclaredOnly
            // visits each private field once, on the type that declares it. A field that already
            // holds a live Unity object is kept, so values set through Fields before Wire survive
            // it. Each new child carries a RectTransform and the field's name. A GameObject field
            // gets the object, a Transform or RectTransform field gets its transform, and other
            // fields get a newly added component of that type.
            for (var t = component.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (!Leaves.Contains(f.FieldType) || f.GetValue(component) as UnityEngine.Object != null) continue;
                    var go = new GameObject(f.Name, typeof(RectTransform));
                    go.transform.SetParent(component.transform);
                    f.SetValue(component, f.FieldType == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(f.FieldType) ? go.transform : (object)go.AddComponent(f.FieldType));
                }
            return component;
        }

        /// <summary>Sets the named fields, as the inspector would.</summary>
        internal static T Fields<T>(T target, params object[] fields)
        {
            // Arguments alternate between a field name and its value: Fields(x, "_a", 1, "_b", y)
            // sets _a and then _b. Passing null as a value clears a field, as the confirmation
            // labels are cleared in the delivery test.
            for (int i = 0; i < fields.Length; i += 2) Inspector.Set(target, (string)fields[i], fields[i + 1]);
            return target;
        }

        internal static WeaponData Weapon(string name)
        {
            // Single throws when no inventory item, or more than one, has the name, and the cast
            // throws if the item is not a WeaponData.
            return (WeaponData)App.User.Inventory.Single(i => i.name == name);
        }

        internal static bool Shown(Component parent, string path)
        {
            // Reads activeSelf, so a child reports its own flag even while a parent is inactive. A
            // missing path throws, because Find returns null.
            return parent.transform.Find(path).gameObject.activeSelf;
        }

        internal static string Text(Component parent, string path)
        {
            return parent.transform.Find(path).GetComponent<Text>().text;
        }

        internal static UIScreen Screen(string name, params UIWindow[] windows)
        {
            var screen = new GameObject(name).AddComponent<UIScreen>();
            // The window list is what the control shows or hides along with this screen.
            Inspector.Set(screen, "_windows", windows.ToList());
            return screen;
        }

        internal static UIWindow Window(string name)
        {
            return Inspector.Prefab(name, typeof(UIWindow)).GetComponent<UIWindow>();
        }

        internal static UIControl Control(params UIScreen[] screens)
        {
            // The control looks screens up by their GameObject names, which is why screens are
            // named after App.MenusScreen values or the names the tests compare against.
            var control = new GameObject("Menus").AddComponent<UIControl>();
            Inspector.Set(control, "_screens", screens.ToList());
            return control;
        }

        /// <summary>
        /// Body, Barrel and Scope, in this order, are both the toggles built on the upgrade screen
        /// and the order of the levels checked after a restart.
        /// </summary>
        static readonly string[] PartNames = { "Body", "Barrel", "Scope" };

        /// <summary>The MissionUpgrade screen: the upgrade window with a toggle per part on its scroll, its buy area and rifle view, and the weapon info with its rows.</summary>
        static UIUpgrades Upgrades(out UIControl control, params UIScreen[] others)
        {
            // An AudioSource sits on the same object, so the upgrade sound can be checked through
            // its OneShots.
            var go = Inspector.Prefab("Upgrades", typeof(AudioSource), typeof(UIUpgrades));
            var upgrades = go.GetComponent<UIUpgrades>();
            var scroll = Child<ScrollRect>("Scroll", go.transform);
            scroll.content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
            scroll.content.SetParent(scroll.transform);
            var middle = scroll.gameObject.AddComponent<UIScrollToMiddle>();
            Fields(middle, "_scrollView", scroll, "_isClone", true);
            var parts = PartNames.Select((name, i) =>
            {
                var part = new GameObject(name, typeof(RectTransform), typeof(Toggle), typeof(UIUpgradePartName)).GetComponent<UIUpgradePartName>();
                part.transform.SetParent(scroll.content);
                // Parts are numbered from 1, and each gets the shared UIScrollToMiddle and its own
                // Toggle. Wire then creates _starGroup and the status objects named after the
                // part's fields.
                Wire(Fields(part, "_updatePage", upgrades, "_middleScroll", middle, "num", i + 1, "_partName", name, "_toggle", part.GetComponent<Toggle>()));
                // Adds three stars under _starGroup. Stars counts the active ones, from 1 at level
                // 0 up to 3 at the maximum level 2.
                for (int s = 0; s < 3; s++) Child<Transform>("Star", part.transform.Find("_starGroup"));
                // Forwards every toggle change to the screen, which is how switching Toggle.isOn
                // selects a part.
                part.GetComponent<Toggle>().onValueChanged.AddListener(on => upgrades.ToggleValueChanged(part));
                return part;
            }).ToList();
            Wire(Fields(upgrades, "_upgradePartName", parts, "_weaponsScroll", scroll, "_buyAreaTitleText", "UpgradeLevel",
                "_upgradeSound", Inspector.Set(new AudioClipInfo(), "_clip", new AudioClip { name = "Upgrade" }), "_rifleView", Wire(Child<UIRifleView>("Rifle", go.transform))));
            Inspector.Set(upgrades, "_buyPanel", BuyPanel(go.transform.Find("_buyAreasParent")));

            var info = Inspector.Prefab("WeaponInfo", typeof(UIWeaponInfo)).GetComponent<UIWeaponInfo>();
            var recommend = Child<UIWeaponInfoRecommended>("Recommend", info.transform);
            foreach (var param in new[] { Param.Damage, Param.ReloadTime })
            {
                // Adds one row for Damage and one for ReloadTime to the weapon info, plus a
                // matching comparer row under Recommend for the mission's recommendation.
                Wire(Fields(Child<UIWeaponInfoParam>(param.ToString(), info.transform), "_paramType", param, "_parameterText", "WeaponParam" + param));
                Wire(Fields(Child<UIWeaponInfoParamComparer>(param.ToString(), recommend.transform), "_paramType", param, "_parameterText", "WeaponParam" + param));
            }
            // The screen's name comes from App.MenusScreen.MissionUpgrade, so
            // ShowScreen(MissionUpgrade) finds it. The weapon info is both a field of the upgrade
            // window and a window of the screen.
            var screen = Screen(App.MenusScreen.MissionUpgrade.ToString(), Inspector.Set(upgrades, "_weaponInfo", info), info);
            // The extra screens come first and the upgrade screen is appended last.
            control = Control(others.Append(screen).ToArray());
            Wire(Fields(info, "_recommend", recommend, "_maxKey", "WeaponInfoMax", "_upgradeKey", "WeaponInfoUpgrade", "_menu", control, "_updateScreen", screen));
            return upgrades;
        }

        static UIUpgradePartName Part(UIUpgrades upgrades, string name)
        {
            // Searches inactive parts too, so a part can be found before the screen has been
            // shown.
            return upgrades.GetComponentsInChildren<UIUpgradePartName>(true).Single(p => p.PartName == name);
        }

        static int Stars(UIUpgradePartName part)
        {
            return part.transform.Find("_starGroup").Cast<Transform>().Count(s => s.gameObject.activeSelf);
        }

        static string Status(UIUpgradePartName part)
        {
            // Checks in priority order: Required, then Recommended, then Success, and Ok when none
            // of the three is shown.
            return Shown(part, "_requireObject") ? "Required" : Shown(part, "_recommendObject") ? "Recommended" : Shown(part, "_successObject") ? "Success" : "Ok";
        }

        static UIUpgrades Open(WeaponData weapon)
        {
            var upgrades = Upgrades(out var control);
            // The weapon is set before ShowScreen, because the screen reads it when it appears.
            // The 0.1 s run lets it finish laying out.
            upgrades.SelectWeapon = weapon;
            control.ShowScreen(App.MenusScreen.MissionUpgrade);
            EngineLoop.Run(0.1f);
            return upgrades;
        }

        static UIBuyPanel Panel(UIUpgrades upgrades)
        {
            return upgrades.GetComponentInChildren<UIBuyPanel>(true);
        }

        [Fact]
        public void UpgradingAPartShowsItsNextValuesThenRaisesItsStarsAndStatsWithASoundUpToItsMax()
        {
            StartGame();
            var hunter = Weapon("Hunter");
            var upgrades = Open(hunter);
            var body = Part(upgrades, "Body");
            var info = UnityEngine.Object.FindObjectOfType<UIWeaponInfo>();

            Assert.True(body.Toggle.isOn);
            // At Body level 0 the Hunter shows Damage 20 with 25 as the next value, one star, and
            // an upgrade cost of 500.
            Assert.Equal(new[] { "Damage 20", "Damage 25" }, new[] { Text(info, "Damage/_parameterLabel"), Text(info, "Damage/_upgradeParamLabel") });
            Assert.Equal(1, Stars(body));
            Assert.True(Shown(upgrades, "_buyAreasParent"));
            Assert.Equal("Upgrade to level 2", Text(upgrades, "_buyAreaTitleLabel"));
            Assert.Equal("500", Text(upgrades, "_buyAreasParent/BuyPanel/soft/Cost"));

            // With 2,000 coins, the first buy costs 500 and raises Body to level 1 with 2 stars
            // and Damage 25 → 30, and the next cost becomes 1,000. The second buy costs 1,000 and
            // reaches the maximum of 3 stars, which hides the buy area: 2,000 − 500 − 1,000 leaves
            // 500.
            App.User.SoftCurrency = 2000;
            Panel(upgrades).BuySoft();
            Assert.Equal(1, hunter.Upgrades["Body"]);
            Assert.Equal(2, Stars(body));
            Assert.Equal(new[] { "Damage 25", "Damage 30" }, new[] { Text(info, "Damage/_parameterLabel"), Text(info, "Damage/_upgradeParamLabel") });
            Assert.Equal(new[] { "Upgrade" }, upgrades.GetComponent<AudioSource>().OneShots.Select(c => c.name));
            Assert.True(upgrades.transform.Find("Rifle/_upgradeEffect").GetComponent<ParticleSystem>().isPlaying);
            Assert.Equal("1,000", Text(upgrades, "_buyAreasParent/BuyPanel/soft/Cost"));
            Assert.False(Shown(upgrades, "_isMaxObject"));

            Panel(upgrades).BuySoft();
            Assert.Equal(2, hunter.Upgrades["Body"]);
            Assert.Equal(3, Stars(body));
            Assert.True(Shown(upgrades, "_isMaxObject"));
            Assert.False(Shown(upgrades, "_buyAreasParent"));
            Assert.Equal(500, App.User.SoftCurrency);
        }

        [Fact]
        public void AnUpgradeWithADeliveryTimeShowsItsTimerThenOnceReadyItsMarkerAndTheBadgesAndIsDeliveredOnTheNextBuy()
        {
            StartGame();
            App.User.SoftCurrency = 1000;
            App.User.SelectedWeapon = Weapon("Hunter");
            var upgrades = Open(Weapon("Hunter"));
            Part(upgrades, "Scope").Toggle.isOn = true;
            // Orders Scope for both Hunter and Marksman out of 1,000 coins, which leaves 300.
            // Scope has a delivery time, so the timer shows and the delivered marker does not.
            Panel(upgrades).BuySoft();
            App.Store.Buy(Weapon("Marksman").GetPartUpgrade("Scope"), r => { }, Currency.Soft, 1);
            Assert.True(Shown(upgrades, "_deliveryTimeObject"));
            Assert.False(Shown(upgrades, "_orderDeliveryedObject"));
            Assert.Equal(300, App.User.SoftCurrency);

            // Half an hour later the orders in the save are ready.
            EngineLoop.Quit();
            EngineLoop.Reset();
            var save = Path.Combine(DataPath, AppBase<App>.SaveFileName);
            // Rewrites every ReadyTime in the save to a minute ago before the next start, so all
            // pending orders load as ready.
            File.WriteAllText(save, Regex.Replace(File.ReadAllText(save), "\"ReadyTime\":\\s*\"[^\"]*\"", "\"ReadyTime\":\"" + DateTime.UtcNow.AddMinutes(-1).ToString("o") + "\""));
            StartGame();
            var hub = ArsenalTests.Hub(out _);
            var arsenal = ArsenalTests.Arsenal();
            arsenal.gameObject.SetActive(true);
            // Ready orders light the hub's badges for the current weapon and the arsenal, and the
            // arsenal rows for both weapons.
            Assert.True(Shown(hub, "_upgradesArrivedCurrentWeapon"));
            Assert.True(Shown(hub, "_upgradesArrivedAsenal"));
            Assert.True(Shown(ArsenalTests.Row(arsenal, "Hunter"), "_upgradesArrived"));
            Assert.True(Shown(ArsenalTests.Row(arsenal, "Marksman"), "_upgradesArrived"));

            upgrades = Open(Weapon("Hunter"));
            Part(upgrades, "Scope").Toggle.isOn = true;
            Assert.True(Shown(upgrades, "_orderDeliveryedObject"));
            Assert.False(Shown(upgrades, "_deliveryTimeObject"));
            var confirmation = Wire(Inspector.Prefab("Confirmation", typeof(UIBuyConfirmation)).GetComponent<UIBuyConfirmation>());
            // The confirmation's cost labels are cleared and it is tied to this panel, so
            // delivering the order can close it.
            Fields(confirmation, "_softCurrencyCostLabel", null, "_hardCurrencyCostLabel", null, "_buyPanel", Panel(upgrades));
            var answers = new System.Collections.Generic.List<bool>();
            confirmation.Show(Weapon("Hunter").GetPartUpgrade("Scope"), 1, UIBuyPanel.Options.Soft, answers.Add);

            // Buying a ready part delivers it without charging again: Scope reaches level 1, and
            // the coins stay at 300. The current-weapon badge and Hunter's row turn off, while the
            // arsenal badge stays on for Marksman's order. The open confirmation answers false
            // once.
            Panel(upgrades).BuySoft();
            EngineLoop.Run(0.5f);
            Assert.Equal(1, Weapon("Hunter").Upgrades["Scope"]);
            Assert.Equal(300, App.User.SoftCurrency);
            Assert.True(App.User.HasBoughtAnyUpgradeWithDeliveryTime);
            Assert.False(Shown(hub, "_upgradesArrivedCurrentWeapon"));
            Assert.True(Shown(hub, "_upgradesArrivedAsenal"));
            Assert.False(Shown(ArsenalTests.Row(arsenal, "Hunter"), "_upgradesArrived"));
            Assert.Equal(new[] { false }, answers);
        }

        [Fact]
        public void AboveTheWeaponTheBestPartIsPreselectedAndMarkedAndEachPartAndRowShowsHowItMeetsTheLevel()
        {
            StartGame();
            // Region 0 is switched to its special level type to raise the requirements for the
            // Hunter.
            var region = App.User.Regions[0];
            region.SelectedLevelType = LevelData.Type.Special;
            App.User.SelectedWeapon = Weapon("Hunter");
            var upgrades = Open(Weapon("Hunter"));
            // Lists each part with its status, adding "marked" when its Recommended marker is
            // active.
            Func<string> parts = () => string.Join(", ", PartNames.Select(n => Part(upgrades, n)).Select(p => p.PartName + " " + Status(p) + (p.Recommended.activeSelf ? " marked" : "")));

            Assert.True(Part(upgrades, "Body").Toggle.isOn);
            Assert.Equal("Body Required marked, Barrel Required, Scope Ok", parts());

            var go = Inspector.Prefab("MissionRecommended", typeof(UIMissionWeaponRecommended));
            var rows = Child<Transform>("Rows", go.transform);
            foreach (var param in new[] { Param.Damage, Param.ReloadTime })
                Wire(Fields(Child<UIWeaponInfoParamComparer>(param.ToString(), rows), "_paramType", param, "_parameterText", "WeaponParam" + param));
            // _catagory keeps its spelling, because Inspector.Set matches the field by name.
            Wire(Inspector.Set(Child<UIWeaponInfoComparer>("Category", rows), "_catagory", Category.SniperRifle));
            Wire(Child<UIWeaponTierComparer>("Tier", rows));
            Inspector.Set(go.GetComponent<UIMissionWeaponRecommended>(), "_paramsRoot", rows);
            go.SetActive(true);
            EngineLoop.Run(0.1f);
            // Describes each row in child order. A hidden row gives "hidden". The tier row gives
            // its max-tier label, with "over " in front when the checkmark is hidden. Any other
            // row gives the first icon shown, from required, recommended and ok, or "none".
            Func<string> icons = () => string.Join(", ", rows.Cast<Transform>().Select(r => !r.gameObject.activeSelf ? "hidden"
                : r.GetComponent<UIWeaponTierComparer>() ? (Shown(r, "_iconCheckmark") ? "" : "over ") + Text(r, "_labelMaxTier")
                : Shown(r, "_requiredIcon") ? "required" : Shown(r, "_recommendedIcon") ? "recommended" : Shown(r, "_OkIcon") ? "ok" : "none"));
            Assert.Equal("required, required, ok, hidden", icons());

            // The icons are read again without running the loop, so switching to the normal level
            // type shows in the rows at once: Damage recommended, ReloadTime ok, the category
            // hidden, and tier R1.
            region.SelectedLevelType = LevelData.Type.Normal;
            Assert.Equal("recommended, ok, hidden, R1", icons());
            // Reopening the screen recomputes the preselected part and the statuses for the new
            // level type.
            upgrades.gameObject.SetActive(false);
            upgrades.gameObject.SetActive(true);
            Assert.True(Part(upgrades, "Body").Toggle.isOn);
            Assert.Equal("Body Recommended marked, Barrel Success, Scope Ok", parts());
        }

        [Fact]
        public void MissionTypePinsShowEnergyAndRegionOpenTheirScreensAndTheUpgradesOpenOnTheSelectedOrFirstWeapon()
        {
            StartGame();
            var screens = new[] { "Task", "TournamentMenu", "PvP", "PvE" }.Select(n => Screen(n, Window(n))).ToArray();
            var upgrades = Upgrades(out var control, screens);
            var go = Inspector.Prefab("MissionTypes", typeof(UIMainMissionTypeWindow));
            var window = go.GetComponent<UIMainMissionTypeWindow>();
            var pins = Enum.GetValues(typeof(TaskType)).Cast<TaskType>().Select(type =>
                Wire(Fields(Child<UIMainMissionTypePin>(type.ToString(), go.transform), "_nowType", type, "_locked", type == TaskType.PvE))).ToList();
            Fields(window, "_menu", control, "_pvpScreen", screens[2], "_pveScreen", screens[3], "_missionTypeList", pins, "_uiUpdateWindow", upgrades);
            go.SetActive(true);
            var log = new StringWriter();
            var console = Console.Out;
            // Captures console output while the upgrade screen opens without a selected weapon,
            // and restores it before asserting, so the check sees only this call.
            Console.SetOut(log);
            control.ShowScreen(App.MenusScreen.MissionUpgrade);
            Console.SetOut(console);
            Assert.DoesNotContain("Exception", log.ToString());
            // Without a selected weapon no part shows a ready order or a recommendation, and the
            // buy area stays hidden.
            Assert.DoesNotContain(PartNames, n => Part(upgrades, n).OrderReady.activeSelf || Part(upgrades, n).Recommended.activeSelf);
            Assert.False(Shown(upgrades, "_buyAreasParent"));

            // Every pin shows the player's energy out of 10 and the current region. Setting Energy
            // to 7 updates the label at once.
            Assert.All(pins, p => Assert.Equal("10/10 Harbor", Text(p, "_energyLabel") + " " + Text(p, "_regionTitleLabel")));
            App.User.Energy = 7;
            Assert.Equal("7/10", Text(pins[0], "_energyLabel"));

            // Pairs pins with expected screens in enum order. The locked PvE pin opens PvP, and
            // the selected highlight then moves to the PvP pin.
            foreach (var opened in new[] { "Task", "TournamentMenu", "PvP", "PvP" }.Zip(pins))
            {
                window.ButtonValueChanged(opened.Second);
                Assert.Equal(opened.First, control.CurrentScreen.name);
                Assert.Equal(pins.Select(p => p.NowType == (opened.Second.Locked ? TaskType.PvP : opened.Second.NowType)), pins.Select(p => Shown(p, "_selectObject")));
            }

            // With no weapon selected the Hunter is chosen. After Marksman is selected, the same
            // call opens on Marksman.
            window.ShowUpdateUI();
            Assert.Equal("MissionUpgrade", control.CurrentScreen.name);
            Assert.Same(Weapon("Hunter"), upgrades.SelectWeapon);
            var info = UnityEngine.Object.FindObjectOfType<UIWeaponInfo>();
            Assert.True(Shown(info, "Recommend"));
            // Turning ShowMissionRecommended off hides the weapon info's Recommend block.
            upgrades.ShowMissionRecommended = false;
            Assert.False(Shown(info, "Recommend"));
            App.User.SelectedWeapon = Weapon("Marksman");
            window.ShowUpdateUI();
            Assert.Same(Weapon("Marksman"), upgrades.SelectWeapon);
        }

        [Fact]
        public void AWeaponIsSoldForItsCostsLessItsDiscountForHardCurrencyOnlyAboveThePlayersTierAndItsPartLevelsAreKept()
        {
            StartGame();
            var viper = Weapon("Viper");
            // A 50% discount that expires in an hour halves the costs: 20,000 → 10,000 soft and
            // 200 → 100 hard.
            viper.Discount = 0.5f;
            viper.DiscountExpireDate = DateTime.UtcNow.AddHours(1);
            App.User.SoftCurrency = 100000;

            Assert.Equal(WeaponData.WeaponCurrencyType.SoftHardWeapon, viper.CurrencyType);
            // Above the player's tier the soft cost is null, so the store refuses a soft purchase
            // even with 100,000 coins. The EvenIfLocked values still report both prices.
            Assert.Null(viper.SoftCurrencyCost);
            Assert.Equal(new long?[] { 20000, 10000 }, new[] { viper.IntegralSoftCurrencyCostValueEvenIfLocked, viper.SoftCurrencyCostEvenIfLocked });
            Assert.Equal(new int?[] { 200, 100 }, new[] { viper.integralHardCurrencyCost, viper.HardCurrencyCost });
            BuyResult result = 0;
            App.Store.Buy(viper, r => result = r, Currency.Soft, 1);
            Assert.Equal(BuyResult.FailedCurrencyNotAvailable, result);

            // Winning every normal level of region 0 makes the Viper's tier usable, and the soft
            // cost becomes 10,000.
            foreach (var level in App.User.Regions[0].NormalLevels) level.NumberOfWins = 1;
            Assert.True(viper.IsTierUsabe);
            Assert.Equal((long?)10000, viper.SoftCurrencyCost);
            // Once the discount has expired, the current and the full soft cost are both 20,000,
            // which is what the successful purchase is charged.
            viper.DiscountExpireDate = DateTime.UtcNow.AddSeconds(-1);
            Assert.Equal(new long?[] { 20000, 20000 }, new[] { viper.SoftCurrencyCost, viper.IntegralSoftCurrencyCost });
            App.Store.Buy(viper, r => result = r, Currency.Soft, 1);
            Assert.Equal(BuyResult.Succeeded, result);
            Assert.True(viper.Owend);

            // One Barrel upgrade sets UpdateToAllPercent to 0.2 and ReloadTime to 1.5. A part name
            // the weapon lacks throws a WeaponDataException.
            App.Store.Buy(viper.GetPartUpgrade("Barrel"), r => { }, Currency.Soft, 1);
            Assert.Equal(0.2f, viper.UpdateToAllPercent);
            Assert.Equal(1.5f, viper.UpgradeParams.ReloadTime);
            Assert.Throws<WeaponDataException>(() => viper.Upgrades["Stock"]);
            // After a restart the Viper's part levels, in PartNames order, are still 0, 1 and 0.
            EngineLoop.Quit();
            EngineLoop.Reset();
            StartGame();
            Assert.Equal(new[] { 0, 1, 0 }, PartNames.Select(n => Weapon("Viper").Upgrades[n]));
        }
    }
}
