using System.Collections.Generic;
using Sniper.UI;
using Sniper.UI.Menus;
using Sniper.UI.Menus.Mission;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Sniper.Tests.Inspector;

namespace Sniper.Tests
{
    public class UiComponentTests : EngineTest
    {
        static UITabButton Tab(int group)
        {
            var go = Prefab("Tab", typeof(Button), typeof(Text));
            var marker = new GameObject("Selected");
            marker.transform.SetParent(go.transform);
            var tab = go.AddComponent<UITabButton>();
            var onClick = new Button.ButtonClickedEvent();
            onClick.AddListener(() => tab.Selected = true);
            Set(tab, "_button", go.GetComponent<Button>());
            Set(tab, "_text", go.GetComponent<Text>());
            Set(tab, "_selected", marker);
            Set(tab, "_selectedTextColor", Color.red);
            Set(tab, "_group", group);
            Set(tab, "_onClick", onClick);
            go.SetActive(true);
            return tab;
        }

        static void Click(Component c) { c.GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current)); }

        [Fact]
        public void SelectingATabDeselectsTheOthersOfItsGroup()
        {
            UITabButton first = Tab(1), second = Tab(1), otherGroup = Tab(2);
            Click(otherGroup);
            Click(first);
            Click(second);

            Assert.True(second.Selected);
            Assert.Equal(Color.red, second.TextColor);
            Assert.False(first.Selected);
            Assert.False(first.transform.Find("Selected").gameObject.activeSelf);
            Assert.Equal(Color.white, first.TextColor);
            Assert.True(otherGroup.Selected);
        }

        [Fact]
        public void ADisabledGroupsButtonsAreNotInteractable()
        {
            UITabButton tab = Tab(3), hidden = Tab(3), otherGroup = Tab(4);
            hidden.gameObject.SetActive(false);
            UITabButton.DisableGroup(3);

            Assert.False(tab.Interactable);
            Assert.True(hidden.Interactable);
            Assert.True(otherGroup.Interactable);
            Click(tab);
            Assert.False(tab.Selected);

            UITabButton.EnableGroup(3);
            Click(tab);
            Assert.True(tab.Selected);
        }

        [Fact]
        public void ExcuteCopiesTheTextOrTheActiveStateItIsSetToCopy()
        {
            var source = new GameObject("Source", typeof(Text));
            source.GetComponent<Text>().text = "42";
            var label = new GameObject("Label", typeof(Text)).AddComponent<UISyncValue>();
            label.SyncFrom = source;
            label.type = UISyncValue.SyncType.UGUILabel;
            label.Excute();
            Assert.Equal("42", label.GetComponent<Text>().text);

            var parent = new GameObject("Parent");
            source.transform.SetParent(parent.transform);
            parent.SetActive(false);
            var shown = new GameObject("Shown").AddComponent<UISyncValue>();
            shown.SyncFrom = source;
            shown.type = UISyncValue.SyncType.Active;
            shown.Excute();
            Assert.False(shown.gameObject.activeSelf);
        }

        [Fact]
        public void ValueToEasesFromStartToEndThenFinishes()
        {
            var go = new GameObject("Tweened");
            var values = new List<Vector3>();
            int finished = 0;
            UITween.ValueTo(go, Vector3.zero, new Vector3(10, 0, 0), 1f, v => values.Add(v), () => finished++);

            for (int i = 0; i < 5; i++) EngineLoop.Frame(0.25f);

            Assert.Equal(4, values.Count);
            Assert.Equal(4.375f, values[0].x, 3);
            Assert.Equal(7.5f, values[1].x, 3);
            Assert.Equal(new Vector3(10, 0, 0), values[3]);
            Assert.Equal(1, finished);
            Assert.False(go.GetComponent<UITween>().enabled);
        }

        [Fact]
        public void TwoStateItemsShowOneOfTheirObjects()
        {
            GameObject main = new GameObject("Main"), centered = new GameObject("Centered");
            var selector = Prefab("Selector").AddComponent<UICenteredSelector>();
            Set(selector, "_mainObject", main);
            Set(selector, "_centeredObject", centered);
            selector.IsCenter = true;
            Assert.False(main.activeSelf);
            Assert.Same(centered, selector.ActiveObject);

            GameObject on = new GameObject("On"), off = new GameObject("Off");
            var item = Prefab("Region").AddComponent<UIRegionSmallItem>();
            Set(item, "_onItem", on);
            Set(item, "_offItem", off);
            item.SetValue(false);
            Assert.False(on.activeSelf);
            Assert.True(off.activeSelf);
        }

        [Fact]
        public void FillImageFillsAtItsSpeedUntilFull()
        {
            var fill = new GameObject("Bar", typeof(Image)).AddComponent<FillImage>();
            fill.image = fill.GetComponent<Image>();
            fill.image.fillAmount = 0;
            fill.speed = 0.5f;

            EngineLoop.Frame(0.5f);
            Assert.Equal(0.25f, fill.image.fillAmount, 4);
            EngineLoop.Frame(3f);
            Assert.Equal(1f, fill.image.fillAmount);
        }
    }
}
