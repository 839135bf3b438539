using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DG.Tweening;
using Facebook.Unity;
using Framework;
using Gatch;
using Player.Mod;
using Player.Mod.UI;
using Sniper.UI.Menus;
using TelneDor.Menu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sniper.Tests
{
    /// <summary>The player's mods from the save, the mod popup and the purchase reveal as the menus scene holds them.</summary>
    public class ModTests : EngineTest
    {
        UIModPopup _popup;
        UIModStore _store;
        UIControl _control;
        ModSlot[] _slots;

        /// <summary>
        /// Returns one owned RapidFire mod as saved JSON. With no expiry the item is marked dirty
        /// and has no ExpireTime. Otherwise the time is now plus the minutes, in round-trip format.
        /// A negative slot leaves the mod unequipped. Mod(1, 0, 30) is level 1 in slot 0, expiring
        /// in 30 minutes.
        /// </summary>
        static string Mod(int level, int slot = -1, double expiresInMinutes = double.NaN)
        {
            var expiry = double.IsNaN(expiresInMinutes) ? "\"ExpireTimeDirty\":1"
                : "\"ExpireTimeDirty\":0,\"ExpireTime\":\"" + DateTime.UtcNow.AddMinutes(expiresInMinutes).ToString("o") + "\"";
            return "{\"Mod\":\"RapidFire\",\"Level\":" + level + "," + expiry + (slot < 0 ? "" : ",\"Slot\":" + slot) + "}";
        }

        /// <summary>Writes the player's mods to the save, then starts the game.</summary>
        void StartWith(params string[] mods)
        {
            // Keys are "0", "1" and so on in argument order, which is the order OwnedMods comes
            // back in.
            var owned = string.Join(",", mods.Select((m, i) => "\"" + i + "\":" + m));
            // Replaces the whole save, so only these mods exist when the game starts.
            File.WriteAllText(Path.Combine(DataPath, AppBase<App>.SaveFileName), "{\"Mods\":{\"Owned\":{" + owned + "}}}");
            StartGame();
        }

        static GameObject Child(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent);
            return go;
        }

        /// <summary>
        /// Includes inactive Texts, and throws unless exactly one has the name.
        /// </summary>
        static string Label(Component owner, string name)
        {
            return owner.GetComponentsInChildren<Text>(true).Single(t => t.name == name).text;
        }

        void BuildMenus()
        {
            _control = new GameObject("Menus").AddComponent<UIControl>();
            var storeGo = Inspector.Prefab("ModStore", typeof(UIModStore));
            _slots = Enumerable.Range(0, 3).Select(i =>
            {
                var slot = Child("Slot" + i, storeGo.transform, typeof(Button), typeof(ModSlot)).GetComponent<ModSlot>();
                Inspector.Set(slot, "_index", i);
                // Inspector.Set returns the component, so each slot comes back with its highlight
                // set.
                return Inspector.Set(slot, "_highlight", Child("Highlight", slot.transform));
            }).ToArray();
            _store = Inspector.Set(storeGo.GetComponent<UIModStore>(), "_modSlots", _slots.ToList());
            Inspector.Set(_store, "_ownedModsLbl", Child("Owned", storeGo.transform, typeof(Text)).GetComponent<Text>());
            storeGo.SetActive(true);

            var popups = new GameObject("Popups").AddComponent<UIWindowManager>();
            var go = Inspector.Prefab("ModPopup", typeof(UIModPopup));
            go.transform.SetParent(popups.transform);
            _popup = go.GetComponent<UIModPopup>();
            var canvas = new GameObject("Canvas", typeof(RectTransform));
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(800, 600);
            Inspector.Set(_popup, "_canvasRect", canvas.transform);
            var container = Child("Container", go.transform, typeof(RectTransform)).transform;
            Inspector.Set(_popup, "_container", container);
            Inspector.Set(_popup, "_bgRect", Child("Bg", go.transform, typeof(RectTransform)).transform);
            foreach (var label in new[] { "_equipBtnLbl", "_modNameLbl", "_modTypeLbl", "_modDescLbl", "_modMaxDescLbl", "_modLvlLbl", "_tempModDuration", "_upgrModXpLbl" })
                Inspector.Set(_popup, label, Child(label, container, typeof(Text)).GetComponent<Text>());
            Inspector.Set(_popup, "_upgrModXpProgressBar", Child("Xp", container, typeof(Slider)).GetComponent<Slider>());
            foreach (var panel in new[] { "_unequipConfirm", "_tutorial", "_selectSlotGo" })
                Inspector.Set(_popup, panel, Child(panel, go.transform));
            // The error starts at zero scale. Its animation grows it to one, and a second press
            // restarts it from zero.
            var error = Child("_sameKindError", container, typeof(AudioSource), typeof(DOTweenAnimation));
            error.GetComponent<AudioSource>().clip = new AudioClip { name = "Error" };
            error.transform.localScale = Vector3.zero;
            Inspector.Set(_popup, "_sameKindError", error);
            Inspector.Set(_popup, "_sameKindErrorAnimation", error.GetComponent<DOTweenAnimation>());
            Inspector.Set(_popup, "_sameKindErrorAudio", error.GetComponent<AudioSource>());
            Inspector.Set(_popup, "_modStore", _store);
            Inspector.Set(_popup, "_control", _control);
        }

        void Open(ModItem mod, bool tutorial = false)
        {
            _popup.SetupInfo(mod, tutorial);
            _popup.Show(Vector3.zero);
        }

        GameObject Panel(string name)
        {
            return _popup.transform.Find(name).gameObject;
        }

        static List<string> Sounds()
        {
            // Clip names of the one-shots played on the Music object's second audio source.
            return UnityEngine.Object.FindObjectOfType<Music>().GetComponents<AudioSource>()[1].OneShots.Select(c => c.name).ToList();
        }

        static IEnumerable<string> Destroyed()
        {
            // Gives "Mod Level" for each DestroyMod app event, such as "RapidFire 1".
            return FB.AppEvents.Where(e => e.Key == "DestroyMod").Select(e => e.Value["Mod"] + " " + e.Value["Level"]);
        }

        [Fact]
        public void TheInfoPopupShowsTheOwnedModAtItsLevelAndItsTutorialBlocksBackUntilAnEquip()
        {
            StartWith(Mod(3));
            BuildMenus();
            var main = new GameObject("Main").AddComponent<UIScreen>();
            var arsenal = new GameObject("Arsenal").AddComponent<UIScreen>();
            _control.ShowScreen(main);
            _control.ShowScreen(arsenal);

            // An unequipped level-3 mod with no expiry yet. Each level adds 20% fire rate and cuts
            // 4.5% reload time, so level 3 reads +60% and -13.5%, and the maximum reads +100% and
            // -22.5%. Its duration reads one hour.
            Open(App.ModManager.OwnedMods[0], true);
            Assert.Equal("Rapid Fire", Label(_popup, "_modNameLbl"));
            Assert.Equal("Temporary", Label(_popup, "_modTypeLbl"));
            Assert.Equal("LVL 3", Label(_popup, "_modLvlLbl"));
            Assert.Equal("Fire rate +60%, reload time -13.5%", Label(_popup, "_modDescLbl"));
            Assert.Equal("Max: Fire rate +100%, reload time -22.5%", Label(_popup, "_modMaxDescLbl"));
            Assert.Equal("1H 0M 0S", Label(_popup, "_tempModDuration"));
            Assert.Equal("EQUIP", Label(_popup, "_equipBtnLbl"));
            Assert.True(Panel("_tutorial").activeSelf);

            // While the tutorial shows, Back keeps the current screen. After an equip, Back
            // returns to Main.
            _control.BackAction();
            Assert.Same(arsenal, _control.CurrentScreen);
            _popup.OnPressedEquipButton();
            Assert.False(Panel("_tutorial").activeSelf);
            _control.BackAction();
            Assert.Same(main, _control.CurrentScreen);
        }

        [Fact]
        public void EquippingIntoAFreeSlotSetsItsExpiryClosesThePopupAndItThenReadsUnequip()
        {
            StartWith(Mod(2));
            BuildMenus();
            var mod = App.ModManager.OwnedMods[0];

            Open(mod);
            _popup.OnPressedEquipButton();
            Assert.Same(mod, App.ModManager.EquippedMods.Single());
            // A level-2 mod gets 45 minutes from the moment it is equipped. The lower bound allows
            // for elapsed time.
            Assert.InRange(mod.RemainingTime.TotalMinutes, 44.9, 45);
            Assert.False(mod.ExpireTimeDirty);
            Assert.Equal("EquipWeapon", Sounds().Last());
            // The popup closes within half a second of the equip.
            EngineLoop.Run(0.5f);
            Assert.False(_popup.gameObject.activeSelf);

            Open(mod);
            Assert.Equal("UNEQUIP", Label(_popup, "_equipBtnLbl"));
        }

        [Fact]
        public void EquippingASecondItemOfAnEquippedModShowsAndReplaysTheErrorAndChangesNothing()
        {
            // A level-1 mod already sits in slot 0, so equipping the level-2 one of the same kind
            // is refused.
            StartWith(Mod(1, 0, 30), Mod(2));
            BuildMenus();
            var error = Panel("Container/_sameKindError");

            Open(App.ModManager.OwnedMods[1]);
            _popup.OnPressedEquipButton();
            Assert.True(error.activeSelf);
            Assert.True(error.GetComponent<AudioSource>().isPlaying);
            // After 1.5 s the error animation has reached full scale. Pressing again resets it
            // before replaying.
            EngineLoop.Run(1.5f);
            Assert.Equal(Vector3.one, error.transform.localScale);
            _popup.OnPressedEquipButton();
            Assert.Equal(Vector3.zero, error.transform.localScale);

            Assert.Single(App.ModManager.EquippedMods);
            Assert.Equal(2, App.ModManager.OwnedMods.Count);
            Assert.True(_popup.gameObject.activeSelf);
            Assert.DoesNotContain("EquipWeapon", Sounds());
        }

        [Fact]
        public void WithAllSlotsFullTheStoreLightsTheSlotsAndATemporaryModIsReplacedOnlyAfterAYes()
        {
            StartWith(Mod(2));
            BuildMenus();
            var mod = App.ModManager.OwnedMods[0];
            // A second RapidFireMod instance named "Other" fills all three slots with a different
            // kind. That makes the popup offer a slot choice instead of the same-kind error.
            var other = ScriptableObject.CreateInstance<RapidFireMod>();
            other.name = "Other";
            var others = new[] { 1, 3, 4 }.Select(level => new ModItem(other, level)).ToList();
            others.ForEach(o => { App.ModManager.OwnedMods.Add(o); App.ModManager.EquipMod(o); });

            Open(mod);
            _popup.OnPressedEquipButton();
            Assert.True(Panel("_selectSlotGo").activeSelf);
            Assert.False(Panel("Container").activeSelf);
            Assert.All(_slots, s => Assert.True(s.transform.Find("Highlight").gameObject.activeSelf));

            // Picking a slot only asks. The slot keeps its mod until the yes.
            _popup.SelectSlot(_slots[1]);
            Assert.True(Panel("_unequipConfirm").activeSelf);
            Assert.Same(others[1], App.ModManager.EquippedMods[1]);

            // The new mod takes the chosen slot's position. The replaced level-3 mod is destroyed
            // and reported under its asset name.
            _popup.OnPressedUnequipYes();
            Assert.Equal(new[] { others[0], mod, others[2] }, App.ModManager.EquippedMods);
            Assert.DoesNotContain(others[1], App.ModManager.OwnedMods);
            Assert.Equal(new[] { "Other 3" }, Destroyed());
        }

        [Fact]
        public void UnequippingATemporaryModAsksFirstThenDestroysIt()
        {
            StartWith(Mod(1, 0, 30), Mod(3, 1, 30));
            BuildMenus();
            var mod = App.ModManager.OwnedMods[0];

            // Pressing the button on an equipped temporary mod asks before anything changes.
            Open(mod);
            _popup.OnPressedEquipButton();
            Assert.True(Panel("_unequipConfirm").activeSelf);
            Assert.Contains(mod, App.ModManager.EquippedMods);

            _popup.OnPressedUnequipYes();
            Assert.DoesNotContain(mod, App.ModManager.EquippedMods);
            Assert.DoesNotContain(mod, App.ModManager.OwnedMods);
            Assert.Equal(new[] { "RapidFire 1" }, Destroyed());
            EngineLoop.Run(0.5f);
            Assert.False(_popup.gameObject.activeSelf);
        }

        [Fact]
        public void AnExpiredModIsGoneAfterTheStartAndAnEquippedOneWhenItsTimeComes()
        {
            // One mod expired a minute ago, one expires in 0.025 minutes (1.5 s) and one in 30
            // minutes. The first is dropped during the start.
            StartWith(Mod(1, 0, -1), Mod(3, 1, 0.025), Mod(2, 2, 30));
            var left = App.ModManager.OwnedMods.ToList();
            Assert.Equal(new[] { 3, 2 }, left.Select(m => m.CurrentLevel));
            Assert.Equal(left, App.ModManager.EquippedMods);

            // 1.6 s of real time passes the 1.5 s expiry, and one frame lets the manager drop the
            // mod.
            Thread.Sleep(1600);
            EngineLoop.Frame(0.1f);
            Assert.Equal(new[] { 2 }, App.ModManager.OwnedMods.Select(m => m.CurrentLevel));
            Assert.Single(App.ModManager.EquippedMods);
        }

        [Fact]
        public void ThePurchaseRevealShowsACardPerModThenRefreshesTheStoreAndCloses()
        {
            StartWith(Mod(2), Mod(3));
            BuildMenus();
            var view = Inspector.Prefab("Gatch3DView", typeof(Gatch3DView)).GetComponent<Gatch3DView>();
            var card = Child("Card", view.transform, typeof(Text)).GetComponent<Text>();
            Inspector.Set(view, "_cardLbl", card);
            var go = Inspector.Prefab("ModBuyThanks", typeof(UIModBuyThanksPopup));
            var thanks = Inspector.Set(go.GetComponent<UIModBuyThanksPopup>(), "_gatch3DView", view);
            Inspector.Set(thanks, "_modStore", _store);
            List<GatchCardItem> revealed = null;
            view.OnGatchViewComplete += cards => revealed = cards;

            thanks.Init(App.ModManager.OwnedMods);
            thanks.Show();
            Assert.True(view.gameObject.activeSelf);
            Assert.Equal("Rapid Fire", card.text);
            // The reveal is not finished after 2 s but is after 3.5 s. The thanks popup closes
            // half a second later.
            EngineLoop.Run(2f);
            Assert.Null(revealed);
            EngineLoop.Run(1.5f);
            Assert.Equal(2, revealed.OfType<GatchModCardItem>().Count());
            Assert.False(view.gameObject.activeSelf);
            // The refreshed store lists each owned mod on its own line.
            Assert.Equal("Rapid Fire LVL 2\nRapid Fire LVL 3", Label(_store, "Owned"));
            EngineLoop.Run(0.5f);
            Assert.False(thanks.gameObject.activeSelf);
        }

        [Fact]
        public void RapidFireRaisesFireRateAndCutsReloadTimeButNotBelowOneSecond()
        {
            StartGame();
            var rapidFire = Resources.Load<RapidFireMod>("Mods/RapidFire");
            // Sets the asset's stats for level 2: fire rate x1.4 and reload time x0.91. So 2
            // becomes 2.8 and 3 becomes 2.73.
            new ModItem(rapidFire, 2).UpdateStat();

            var param = rapidFire.ApplyMod(new WeaponDatas.Params { FireRate = 2f, ReloadTime = 3f });
            Assert.Equal(2.8f, param.FireRate, 4);
            Assert.Equal(2.73f, param.ReloadTime, 4);
            // 1.05 x 0.91 is about 0.956, which is held at the one-second floor.
            Assert.Equal(1f, rapidFire.ApplyMod(new WeaponDatas.Params { FireRate = 1f, ReloadTime = 1.05f }).ReloadTime);
        }

        [Fact]
        public void ANewStartReadsOwnedAndEquippedModsLevelsAndExpiryBack()
        {
            StartWith(Mod(1, 0, 30), Mod(2), Mod(4));
            var owned = App.ModManager.OwnedMods.ToList();
            // Equipping the level-2 mod into slot 0 replaces the level-1 mod there, which is not
            // read back after the restart.
            App.ModManager.EquipMod(owned[2]);
            App.ModManager.EquipMod(owned[1], 0);
            var expiry = owned.Select(m => m.ExpireTime).ToList();

            // Expiry times come back as saved, with no dirty flag, and each item's info resolves
            // to the loaded RapidFire asset.
            App.Restart(0);
            EngineLoop.Run(0.5f);
            var read = App.ModManager.OwnedMods;
            Assert.Equal(new[] { 2, 4 }, read.Select(m => m.CurrentLevel));
            Assert.Equal(new[] { expiry[1], expiry[2] }, read.Select(m => m.ExpireTime));
            Assert.Equal(read, App.ModManager.EquippedMods);
            Assert.All(read, m => Assert.Same(Resources.Load<RapidFireMod>("Mods/RapidFire"), m.ModInfo));
            Assert.All(read, m => Assert.False(m.ExpireTimeDirty));
        }
    }
}
