using System;
using System.Linq;
using Sniper.UI.Menus;
using Sniper.UI.Menus.Mission;
using UnityEngine;
using UnityEngine.UI;
using WeaponDatas;
using Xunit;

namespace Sniper.Tests
{
    /// <summary>The mission menus as the menus scene holds them: the region's mission map and the level's detail.</summary>
    public class MissionMenuTests : EngineTest
    {
        /// <summary>
        /// Builds one map pin under the map. Its locked, normal and select objects are empty
        /// children named after their fields. Activation comes last, so anything the pin runs on
        /// enable already has its fields.
        /// </summary>
        static UIMapMissionPin Pin(Transform parent, LevelData.Type type, int repetitionIndex)
        {
            var go = Inspector.Prefab(type + " " + repetitionIndex, typeof(UIMapMissionPin));
            go.transform.SetParent(parent);
            var pin = go.GetComponent<UIMapMissionPin>();
            Inspector.Set(pin, "_levelType", type);
            Inspector.Set(pin, "_repetitionIndex", repetitionIndex);
            foreach (var field in new[] { "_lockedObject", "_normalObject", "_selectObject" }) Inspector.Set(pin, field, RegionTests.Child(field, go.transform));
            go.SetActive(true);
            return pin;
        }

        /// <summary>
        /// A hidden pin reads "hidden" whatever its lock or selection. Otherwise it reads "locked"
        /// or "open", with " selected" appended.
        /// </summary>
        static string Shown(UIMapMissionPin pin)
        {
            return !pin.gameObject.activeSelf ? "hidden" : (pin.Locked ? "locked" : "open") + (pin.Selected ? " selected" : "");
        }

        /// <summary>
        /// Wins only add: a later call with a larger count re-marks the first levels and never
        /// clears any.
        /// </summary>
        static void Win(RegionData.LevelList levels, int count)
        {
            for (int i = 0; i < count; i++) levels[i].NumberOfWins = 1;
        }

        /// <summary>
        /// Single throws unless exactly one inventory item has the name.
        /// </summary>
        static WeaponData Weapon(string name)
        {
            return (WeaponData)App.User.Inventory.Single(i => i.name == name);
        }

        [Fact]
        public void TheMissionMapLocksPinsByProgressAndWeaponAndShowsTheRegionsProgress()
        {
            StartGame();
            var user = App.User;
            var region = user.Regions[0];
            var go = Inspector.Prefab("TaskRegion", typeof(UITaskRegionType));
            var map = go.GetComponent<UITaskRegionType>();
            // Pin order is Normal, Special, then Repetition 0 to 2. Every expected string below
            // lists the pins in that order.
            var pins = new[] { LevelData.Type.Normal, LevelData.Type.Special }.Select(t => Pin(go.transform, t, 0))
                .Concat(Enumerable.Range(0, 3).Select(i => Pin(go.transform, LevelData.Type.Repetition, i))).ToArray();
            var bg = RegionTests.Child("Bg", go.transform, typeof(RawImage)).GetComponent<RawImage>();
            // Only its identity matters: the locked region must get exactly this material.
            var locked = new Material((Shader)null);
            var sliders = new[] { "Progress", "ProgressCopy" }.Select(n => RegionTests.Child(n, go.transform, typeof(Slider)).GetComponent<Slider>()).ToArray();
            var segments = Enumerable.Range(0, 5).Select(i => RegionTests.Child("Segment", go.transform)).ToList();
            Inspector.Set(map, "_missionPins", pins);
            Inspector.Set(map, "_bg", bg);
            Inspector.Set(map, "_lockedMaterial", locked);
            Inspector.Set(map, "_content", RegionTests.Child("Content", go.transform));
            Inspector.Set(map, "_lock", RegionTests.Child("Lock", go.transform));
            Inspector.Set(map, "_levelProgress", sliders[0]);
            Inspector.Set(map, "_levelProgressCopy", sliders[1]);
            Inspector.Set(map, "_specialSliderList", segments);
            Inspector.Set(map, "_specialSliderListCopy", Enumerable.Range(0, 5).Select(i => RegionTests.Child("SegmentCopy", go.transform)).ToList());
            Inspector.Set(map, "_startPackButton", RegionTests.Child("StartPack", go.transform));
            go.SetActive(true);
            // Reads region when called, so reassigning it below makes the map show the second
            // region.
            Func<string> shown = () =>
            {
                map.UpdateUI(region);
                return string.Join(", ", pins.Select(Shown));
            };

            Assert.Equal("open, locked, locked, locked, locked", shown());
            // Five normal wins open the first repetition pin. The special pin opens with the
            // Marksman weapon, not with the Hunter.
            Win(region.NormalLevels, 5);
            user.SelectedWeapon = Weapon("Hunter");
            Assert.Equal("open, locked, locked, open, locked", shown());
            user.SelectedWeapon = Weapon("Marksman");
            Assert.Equal("open, open, locked, open, locked", shown());
            user.SelectedWeapon = Weapon("Hunter");
            // Thirteen wins open the second repetition pin. Twenty-one open the third and, even
            // with the Hunter, the special pin.
            Win(region.NormalLevels, 13);
            Assert.Equal("open, locked, locked, open, open", shown());
            Win(region.NormalLevels, 21);
            Assert.Equal("open, open, open, open, open", shown());
            // 21 of the region's 22 normal levels won gives 21/22, about 0.95455. Both sliders
            // show the same value, checked to five places.
            Assert.Equal(21f / 22, sliders[0].value, 5);
            Assert.Equal(21f / 22, sliders[1].value, 5);
            Assert.DoesNotContain(segments, s => s.activeSelf);

            // With no weapon selected, the second and third repetition pins read locked again. A
            // locked pin still shows its selection.
            user.SelectedWeapon = null;
            region.SpecialLevels[0].NumberOfWins = 1;
            region.RepetitionLevels[0].NumberOfWins = 1;
            region.SelectedLevelType = LevelData.Type.Repetition;
            region.SelectedRepetitionIndex = 1;
            Assert.Equal("open, open, open, locked selected, locked", shown());
            // After one special win all five segments show.
            Assert.All(segments, s => Assert.True(s.activeSelf));
            Assert.Equal("Harbor", bg.texture.name);
            Assert.Null(bg.material);
            Assert.True(go.transform.Find("StartPack").gameObject.activeSelf);

            // The second region is locked: only its normal pin shows, and it is locked. The lock
            // replaces the content, the background takes the locked material and the start pack
            // hides.
            region = user.Regions[1];
            Assert.Equal("locked, hidden, hidden, hidden, hidden", shown());
            Assert.True(go.transform.Find("Lock").gameObject.activeSelf);
            Assert.False(go.transform.Find("Content").gameObject.activeSelf);
            Assert.Same(locked, bg.material);
            Assert.False(go.transform.Find("StartPack").gameObject.activeSelf);
        }

        /// <summary>
        /// Order matches the " | "-joined fields in the expected detail strings.
        /// </summary>
        static readonly string[] Labels = { "_missionTitleLabel", "_missionDescriptionLabel", "_missionTypeLabelNumbers", "_missionEnergyCostLabel", "_softCurrencyRewardLabel", "_xpRewardLabel" };

        /// <summary>
        /// Reads the first Text at or under the named direct child, so the child must exist.
        /// </summary>
        static string Text(Component item, string name)
        {
            return item.transform.Find(name).GetComponentInChildren<Text>().text;
        }

        [Fact]
        public void TheLevelDetailShowsTheLevelItsRewardAndArrowsWithinTheUnlockedLevels()
        {
            StartGame();
            var regions = App.User.Regions;
            var go = Inspector.Prefab("LevelItem", typeof(UILevelItem));
            var item = go.GetComponent<UILevelItem>();
            foreach (var label in Labels) Inspector.Set(item, label, RegionTests.Child(label, go.transform, typeof(Text)).GetComponent<Text>());
            foreach (var field in new[] { "_missionCompletedObject", "_softCurrencyRewardContainer", "_xpRewardContainer", "_normalPanel" }) Inspector.Set(item, field, RegionTests.Child(field, go.transform));
            var lockedPng = RegionTests.Child("_lockedPng", go.transform);
            RegionTests.Child("Text", lockedPng.transform, typeof(Text));
            Inspector.Set(item, "_lockedPng", lockedPng);
            var left = RegionTests.Child("Left", go.transform, typeof(Button)).GetComponent<Button>();
            var right = RegionTests.Child("Right", go.transform, typeof(Button)).GetComponent<Button>();
            Inspector.Set(item, "_leftMissionBtn", left);
            Inspector.Set(item, "_rightMissionBtn", right);
            Inspector.Set(item, "_missionTypeNumberText", "MissionNumber");
            Inspector.Set(item, "_missionRepetitionLabelNumberText", "MissionAttempt");
            Inspector.Set(item, "_xpRewardText", "MissionXp");
            go.SetActive(true);
            Func<LevelData, string> shown = level =>
            {
                item.UpdateUI(level);
                // " <" and " >" mark the arrows that are interactable.
                return string.Join(" | ", Labels.Select(l => Text(item, l))) + (left.interactable ? " <" : "") + (right.interactable ? " >" : "");
            };

            // The first level has neither arrow: nothing comes before it and the next is not yet
            // unlocked.
            Assert.Equal("Harbor 1 | Take out the target before it leaves the harbor. | Mission 1 of 22 | 1 | 100 | 10 XP", shown(App.SelectedLevel));
            Assert.False(go.transform.Find("_missionCompletedObject").gameObject.activeSelf);
            // Three wins move the selected level to the fourth. Only the left arrow is on, as the
            // fifth is still locked.
            Win(regions[0].NormalLevels, 3);
            Assert.EndsWith("Mission 4 of 22 | 1 | 100 | 10 XP <", shown(App.SelectedLevel));
            App.SoftCurrencyRewardsMultipler = 2;
            // A multiplier of 2 shows the reward as base plus bonus. The won second level shows
            // both arrows and its completed mark.
            Assert.EndsWith("Mission 2 of 22 | 1 | 100 + 100 | 10 XP < >", shown(regions[0].NormalLevels[1]));
            Assert.True(go.transform.Find("_missionCompletedObject").gameObject.activeSelf);

            regions[0].SelectedLevelType = LevelData.Type.Repetition;
            regions[0].SelectedRepetitionIndex = 1;
            regions[0].RepetitionLevels[1].NumberOfWins = 2;
            // Two wins on a repetition level read as attempt 3. The multiplier still applies,
            // giving 50 + 50.
            Assert.Equal("Wanted | Clear the docks. | Harbor docks, attempt 3 | 1 | 50 + 50 | 5 XP", shown(App.SelectedLevel));

            // The locked text depends on the selected region, so it is set again after the region
            // changes.
            item.IsLockedPng = true;
            Assert.Equal("Complete the previous region to unlock", Text(item, "_lockedPng"));
            Assert.False(go.transform.Find("_normalPanel").gameObject.activeSelf);
            regions.Selected = regions[1];
            item.IsLockedPng = true;
            Assert.Equal("Coming soon", Text(item, "_lockedPng"));
            Assert.StartsWith("Wanted", shown(regions[1].NormalLevels[0]));

            var pin = Inspector.Prefab("SpecialName", typeof(UISpecialNamePin)).GetComponent<UISpecialNamePin>();
            var title = RegionTests.Child("Title", pin.transform, typeof(Text)).GetComponent<Text>();
            var next = RegionTests.Child("Next", pin.transform, typeof(Text)).GetComponent<Text>();
            Inspector.Set(pin, "_titleName", title);
            Inspector.Set(pin, "_nextCity", next);
            // false reads "Next region" with the name. The extra true reads "Current region" and
            // replaces the name with "Coming soon".
            pin.SetValue("Old Town", false);
            Assert.Equal("Next region Old Town", next.text + " " + title.text);
            Assert.True(pin.gameObject.activeSelf);
            pin.SetValue("Old Town", true, true);
            Assert.Equal("Current region Coming soon", next.text + " " + title.text);
        }
    }
}
