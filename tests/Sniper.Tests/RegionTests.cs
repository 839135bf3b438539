/*
 * Tests the region flow. UIMapRegionItemPopulator fills a toggle group with one UIMapRegionItem
 * per region, and a tap selects only an unlocked region while passing on the chosen kind of level.
 * App.SaveGame followed by EngineLoop.Reset and StartGame checks which progress, selections,
 * weapon and times are read back. Scene loads check App.State and the LevelLoaded and MenusLoaded
 * events. UIMenuLoadAdditionScene is checked loading its added scene. UITimeGateDisplay and
 * TimeGate are checked against playing time or time since the user's creation. Child and
 * RegionItem build hierarchies by hand, and Inspector.Set fills the serialized fields the
 * components read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sniper.UI.Menus;
using Sniper.UI.Menus.Mission;
using TelneDor.Util;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WeaponDatas;
using Xunit;

namespace Sniper.Tests
{
    /// <summary>The regions: the region map, progress saved, the level's scene loaded, the menus' added scene, time gates.</summary>
    public class RegionTests : EngineTest
    {
        /// <summary>
        /// Internal so other test classes can reuse it: it creates an object with the given
        /// components and parents it under the transform.
        /// </summary>
        internal static GameObject Child(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent);
            return go;
        }

        /// <summary>
        /// Sets every field the item reads: toggle, lock marker, title label, portrait and locked
        /// material. The object is activated last, after all fields are in place.
        /// </summary>
        static UIMapRegionItem RegionItem(Transform parent, ToggleGroup group)
        {
            var go = Inspector.Prefab("RegionItem", typeof(Toggle), typeof(UIMapRegionItem));
            go.transform.SetParent(parent);
            var item = go.GetComponent<UIMapRegionItem>();
            Inspector.Set(item, "_toggle", go.GetComponent<Toggle>());
            Inspector.Set(item, "_lockedObject", Child("Lock", go.transform));
            Inspector.Set(item, "_titleLabels", new[] { Child("Title", go.transform, typeof(Text)).GetComponent<Text>() });
            Inspector.Set(item, "_regionPreviewPortrait", Child("Portrait", go.transform, typeof(RawImage)).GetComponent<RawImage>());
            Inspector.Set(item, "_lockedMaterial", new Material((Shader)null));
            // Callers pass null for the template, which must not join the live toggle group.
            go.GetComponent<Toggle>().group = group;
            go.SetActive(true);
            return item;
        }

        [Fact]
        public void TheMapShowsAnItemPerRegionAndATapSelectsAnUnlockedOneKeepingTheKindOfLevel()
        {
            StartGame();
            var regions = App.User.Regions;
            var root = new GameObject("Regions", typeof(ToggleGroup));
            // The template sits under an inactive parent, so it is never counted by
            // GetComponentsInChildren on root.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            // Root already holds one item before the populator runs. The count check below shows
            // it still ends with exactly one item per region.
            RegionItem(root.transform, root.GetComponent<ToggleGroup>());
            var populator = Inspector.Prefab("Map", typeof(UIMapRegionItemPopulator)).GetComponent<UIMapRegionItemPopulator>();
            Inspector.Set(populator, "_regionItemPrefab", RegionItem(prefabs.transform, null).gameObject);
            Inspector.Set(populator, "_root", root.transform);
            Inspector.Set(populator, "_toggleGroup", root.GetComponent<ToggleGroup>());
            populator.gameObject.SetActive(true);

            var items = root.GetComponentsInChildren<UIMapRegionItem>();
            Assert.Equal(regions, items.Select(i => i.Data));
            Assert.Equal(new[] { "Harbor", "Old Town" }, items.Select(i => i.GetComponentInChildren<Text>().text));
            Assert.True(items[0].Toggle.isOn);
            Assert.True(items[1].Locked);
            // Region 1 is locked, so the click leaves its toggle off and the selection stays on
            // region 0.
            items[1].Toggle.OnPointerClick(null);
            Assert.False(items[1].Toggle.isOn);
            Assert.Same(regions[0], regions.Selected);

            // Repetition index 2 is chosen on region 0, and winning every normal level there
            // unlocks region 1.
            regions[0].SelectedLevelType = LevelData.Type.Repetition;
            regions[0].SelectedRepetitionIndex = 2;
            foreach (var level in regions[0].NormalLevels) level.NumberOfWins = 1;
            Assert.False(items[1].Locked);
            int changed = 0;
            // The static hook counts level changes and is cleared right after the click, so it
            // does not outlive the test.
            App.OnSelectedLevelChanged = () => changed++;
            items[1].Toggle.OnPointerClick(null);
            App.OnSelectedLevelChanged = null;
            Assert.Same(regions[1], regions.Selected);
            Assert.False(items[0].Toggle.isOn);
            // The newly selected region takes over the previous region's level type and repetition
            // index.
            Assert.Equal(LevelData.Type.Repetition, regions[1].SelectedLevelType);
            Assert.Equal(2, regions[1].SelectedRepetitionIndex);
            Assert.NotEqual(0, changed);
        }

        [Fact]
        public void ProgressSelectionWeaponAndTimesAreReadBackOnTheNextStart()
        {
            StartGame();
            var user = App.User;
            // A fresh user starts on region 0's first normal level. Region 1 is locked and has no
            // top level yet.
            Assert.Same(user.Regions[0].NormalLevels[0], App.SelectedLevel);
            Assert.False(user.Regions[1].IsUnlocked);
            Assert.Null(user.Regions[1].NormalLevels.Top);

            foreach (var level in user.Regions[0].NormalLevels) level.NumberOfWins = 1;
            user.Regions[0].RepetitionLevels[1].NumberOfWins = 3;
            user.Regions[1].NormalLevels[0].NumberOfWins = 1;
            user.Regions[0].SelectedLevelType = LevelData.Type.Repetition;
            user.Regions[0].SelectedRepetitionIndex = 1;
            user.Regions.Selected = user.Regions[1];
            user.SelectedWeapon = (WeaponData)user.Inventory.Single(i => i.name == "Marksman");
            var created = user.CreationDateTime;
            var played = user.TotalPlayingTime;
            // After saving, EngineLoop.Reset and StartGame rebuild App.User from the saved data,
            // so the checks below test what was read back, not objects kept in memory.
            App.SaveGame();

            EngineLoop.Reset();
            StartGame();
            var regions = App.User.Regions;
            Assert.Same(regions[1], regions.Top);
            Assert.Same(regions[1], regions.Selected);
            // Region 1's first normal level was won, so the selected level moves to its second
            // normal level.
            Assert.Same(regions[1].NormalLevels[1], App.SelectedLevel);
            Assert.Equal(3, regions[0].RepetitionLevels[1].NumberOfWins);
            Assert.Equal(LevelData.Type.Repetition, regions[0].SelectedLevelType);
            Assert.Equal(1, regions[0].SelectedRepetitionIndex);
            // Region 1's level type was never set and reads back as null.
            Assert.Null(regions[1].SelectedLevelType);
            Assert.Equal("Marksman", App.User.SelectedWeapon.name);
            Assert.Equal(created, App.User.CreationDateTime);
            // The creation date is kept exactly, while playing time keeps counting across the
            // restart and ends above the saved value.
            Assert.True(App.User.TotalPlayingTime > played);
        }

        [Fact]
        public void ALevelsSceneRaisesLevelLoadedWithTheSelectedLevelAndTheMenusAgainMenusLoaded()
        {
            StartGame();
            var raised = new List<string>();
            Action<string, int> level = (name, number) => raised.Add(name + " " + number);
            Action menus = () => raised.Add("menus");
            App.LevelLoaded += level;
            App.MenusLoaded += menus;
            try
            {
                App.User.Regions[0].SelectedLevelType = LevelData.Type.Repetition;
                App.User.Regions[0].SelectedRepetitionIndex = 2;
                // With repetition index 2 chosen, loading the Harbor scene raises LevelLoaded as
                // "Harbor 2" and switches App.State to Level after a frame.
                SceneManager.LoadScene("Harbor");
                EngineLoop.Frame(0.1f);
                Assert.Equal(App.AppState.Level, App.State);

                // Going back to the menus scene raises MenusLoaded after the level event, which
                // the order of the recorded list confirms.
                SceneManager.LoadScene(App.MenusSceneName);
                EngineLoop.Frame(0.1f);
                Assert.Equal(App.AppState.Menus, App.State);
                Assert.Equal(new[] { "Harbor 2", "menus" }, raised);
            }
            finally
            {
                App.LevelLoaded -= level;
                App.MenusLoaded -= menus;
            }
        }

        [Fact]
        public void TheMenusLoadTheirAddedSceneBesideThemAndMakeItActiveWithoutALevel()
        {
            StartGame();
            int levels = 0;
            Action<string, int> level = (name, number) => levels++;
            App.LevelLoaded += level;
            // The loader gets only the added scene's name. Once it is activated and 0.2 s have
            // run, that scene is the active one, the state stays Menus and no level event fires.
            var loader = Inspector.Prefab("MenusLight", typeof(UIMenuLoadAdditionScene)).GetComponent<UIMenuLoadAdditionScene>();
            Inspector.Set(loader, "_additionSceneName", "MenusLight");
            loader.gameObject.SetActive(true);
            EngineLoop.Run(0.2f);
            App.LevelLoaded -= level;

            Assert.Equal("MenusLight", SceneManager.GetActiveScene().name);
            Assert.Equal(App.AppState.Menus, App.State);
            Assert.Equal(0, levels);
        }

        /// <summary>
        /// Inspector.Set returns its target, so one private unit field such as "_minutes" or
        /// "_days" yields a ready TimeSpanWrapper.
        /// </summary>
        static Utils.TimeSpanWrapper Span(string unit, int value)
        {
            return Inspector.Set(new Utils.TimeSpanWrapper(), unit, value);
        }

        [Fact]
        public void ATimeGateIsOpenUntilItsSpanHasPassedSinceTheUsersCreationOrInPlay()
        {
            StartGame();
            var display = Inspector.Prefab("Gate", typeof(UITimeGateDisplay)).GetComponent<UITimeGateDisplay>();
            var offer = new GameObject("Offer");
            var label = Child("Remaining", display.transform, typeof(Text)).GetComponent<Text>();
            Inspector.Set(display, "_containObject", offer);
            Inspector.Set(display, "_remainingTimeLabel", label);
            Inspector.Set(display, "_usePlayingTime", true);
            Inspector.Set(display, "_timeSpan", Span("_minutes", 1));
            // 58 s played against a one-minute span: after the first half-second frame the label
            // reads 00:00:02. The display is still active after one second in total. After two
            // seconds in total the gate has closed, hiding both the offer and the display.
            App.User.TotalPlayingTime = TimeSpan.FromSeconds(58);
            display.gameObject.SetActive(true);

            EngineLoop.Frame(0.5f);
            Assert.True(offer.activeSelf);
            Assert.Equal("00:00:02", label.text);
            EngineLoop.Frame(0.5f);
            Assert.True(display.gameObject.activeSelf);
            EngineLoop.Frame(1f);
            Assert.False(offer.activeSelf);
            Assert.False(display.gameObject.activeSelf);

            // Without _usePlayingTime, the gate measures from the user's creation, so a one-day
            // span is still open for a user just created. Switched to playing time with a
            // one-minute span, which the playing time above has passed, the gate is closed.
            var gate = new TimeGate();
            Inspector.Set(gate, "_timeSpan", Span("_days", 1));
            Assert.True(gate.IsVaild);
            Inspector.Set(gate, "_usePlayingTime", true);
            Inspector.Set(gate, "_timeSpan", Span("_minutes", 1));
            Assert.False(gate.IsVaild);
        }
    }
}
