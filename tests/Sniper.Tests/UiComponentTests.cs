/*
 * Builds UI components by hand, setting their serialized fields through Inspector.Set, and drives
 * them with direct calls or simulated frames from EngineLoop.Frame. Tab buttons share selection
 * and interactability per group number. The frame-driven tests (tween, fill, clock) depend on the
 * exact delta times passed in. The mesh helpers build a 100 × 20 quad so that the Gradient tests
 * can read back per-vertex colours after ModifyMesh.
 */
using System.Collections.Generic;
using System.Linq;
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
        /// <summary>
        /// Builds a tab in the given group with a Selected marker child, a red selected text colour
        /// and a click event that selects it. The object is activated only after every field is
        /// set.
        /// </summary>
        static UITabButton Tab(int group)
        {
            var go = Prefab("Tab", typeof(Button), typeof(Text));
            var marker = new GameObject("Selected");
            marker.transform.SetParent(go.transform);
            var tab = go.AddComponent<UITabButton>();
            var onClick = new Button.ButtonClickedEvent();
            // The click handler only sets Selected; UITabButton itself then deselects the other
            // tabs of the same group.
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

        /// <summary>
        /// Calls the Button's pointer-click handler directly, as a real click would, with event
        /// data for the current EventSystem.
        /// </summary>
        static void Click(Component c) { c.GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current)); }

        [Fact]
        public void SelectingATabDeselectsTheOthersOfItsGroup()
        {
            UITabButton first = Tab(1), second = Tab(1), otherGroup = Tab(2);
            // The tab in group 2 stays selected while the group 1 tabs are clicked, so selection
            // is exclusive only within a group.
            Click(otherGroup);
            Click(first);
            Click(second);

            Assert.True(second.Selected);
            Assert.Equal(Color.red, second.TextColor);
            Assert.False(first.Selected);
            Assert.False(first.transform.Find("Selected").gameObject.activeSelf);
            // A deselected tab hides its marker and goes back to white text.
            Assert.Equal(Color.white, first.TextColor);
            Assert.True(otherGroup.Selected);
        }

        [Fact]
        public void ADisabledGroupsButtonsAreNotInteractable()
        {
            UITabButton tab = Tab(3), hidden = Tab(3), otherGroup = Tab(4);
            hidden.gameObject.SetActive(false);
            // DisableGroup skips the inactive hidden tab and the other group. A click on the
            // non-interactable tab does not select it, and EnableGroup restores the clicks.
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
            // UGUILabel copies the source Text's string into this object's Text.
            label.Excute();
            Assert.Equal("42", label.GetComponent<Text>().text);

            var parent = new GameObject("Parent");
            source.transform.SetParent(parent.transform);
            parent.SetActive(false);
            var shown = new GameObject("Shown").AddComponent<UISyncValue>();
            shown.SyncFrom = source;
            shown.type = UISyncValue.SyncType.Active;
            // The source is active itself but its parent is not, and shown follows with activeSelf
            // false, so the Active type mirrors whether the source is active in the hierarchy.
            shown.Excute();
            Assert.False(shown.gameObject.activeSelf);
        }

        [Fact]
        public void ValueToEasesFromStartToEndThenFinishes()
        {
            var go = new GameObject("Tweened");
            var values = new List<Vector3>();
            int finished = 0;
            // The tween runs for 1 s. Five 0.25 s frames produce four values, and the fifth adds
            // none. The values fit an ease-out of 10 × (1 − (1 − t)²): t = 0.25 gives 4.375, t =
            // 0.5 gives 7.5, and t = 1 gives exactly 10. The tween then calls its finish callback
            // once and disables its component.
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
            // With IsCenter true, only the centred object stays active and ActiveObject returns
            // it.
            selector.IsCenter = true;
            Assert.False(main.activeSelf);
            Assert.Same(centered, selector.ActiveObject);

            GameObject on = new GameObject("On"), off = new GameObject("Off");
            var item = Prefab("Region").AddComponent<UIRegionSmallItem>();
            Set(item, "_onItem", on);
            Set(item, "_offItem", off);
            // SetValue(false) shows the off object and hides the on one.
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

            // At 0.5 per second, a 0.5 s frame fills a quarter. The next 3 s would add 1.5, but
            // the fill stops at 1.
            EngineLoop.Frame(0.5f);
            Assert.Equal(0.25f, fill.image.fillAmount, 4);
            EngineLoop.Frame(3f);
            Assert.Equal(1f, fill.image.fillAmount);
        }

        [Fact]
        public void UIClockRunningTurnsItsHandClockwiseAroundTheCentre()
        {
            var centre = new GameObject("Centre");
            var hand = Prefab("Hand");
            // The hand starts one unit above the centre. At 90° per second, one second moves it to
            // (1, 0), a quarter turn clockwise, and its z angle becomes 270°.
            hand.transform.position = new Vector3(0, 1, 0);
            var clock = hand.AddComponent<UIClockRunning>();
            Set(clock, "_ro", centre.transform);
            Set(clock, "_clockSpeed", 90f);
            hand.SetActive(true);

            EngineLoop.Frame(1f);

            Assert.Equal(1f, hand.transform.position.x, 4);
            Assert.Equal(0f, hand.transform.position.y, 4);
            Assert.Equal(270f, hand.transform.eulerAngles.z, 3);
        }

        static void PressAndDrop(UIToggleMove target, Vector2 press, Vector2 drop)
        {
            // Sends a pointer-down at one position, then a drop at another, as a press and release
            // would.
            target.OnPointerDown(new PointerEventData(EventSystem.current) { position = press });
            target.OnDrop(new PointerEventData(EventSystem.current) { position = drop });
        }

        [Fact]
        public void APressAndDropCloseTogetherFlipTheToggleFarApartTheyDont()
        {
            var go = Prefab("Part", typeof(RectTransform), typeof(Toggle));
            var move = go.AddComponent<UIToggleMove>();
            Set(move, "_toggle", go.GetComponent<Toggle>());
            // As the game's toggles (UIUpgradePartName, UIMapRegionItem, ...) set it in their Awake.
            Set(move, "m_ThisRt", go.GetComponent<RectTransform>());
            go.SetActive(true);
            var toggle = go.GetComponent<Toggle>();

            // Points 0.05 apart end with the toggle on. Points 40 apart leave it as it was.
            PressAndDrop(move, new Vector2(100, 100), new Vector2(100.05f, 100));
            Assert.True(toggle.isOn);

            PressAndDrop(move, new Vector2(100, 100), new Vector2(140, 100));
            Assert.True(toggle.isOn);
        }

        [Fact]
        public void UGUIUtilityBuildsACanvasWithAPanelAndAText()
        {
            var canvas = UGUIUtility.CreateNewCanvas("Debug");
            var panel = UGUIUtility.CreateNewPanel(canvas, "Panel");
            var text = UGUIUtility.CreateNewText(panel, "Label", "Hello", 10);

            // The canvas is on the UI layer and renders as a screen-space overlay. The panel sits
            // under the canvas with half-transparent black, and the text sits under the panel with
            // the given string, size and a font.
            Assert.Equal(LayerMask.NameToLayer("UI"), canvas.gameObject.layer);
            Assert.Equal(RenderMode.ScreenSpaceOverlay, canvas.GetComponent<Canvas>().renderMode);
            Assert.Same(canvas, panel.parent);
            Assert.Equal(new Color(0f, 0f, 0f, .5f), panel.GetComponent<Image>().color);
            Assert.Same(panel, text.transform.parent);
            Assert.Equal("Hello", text.text);
            Assert.Equal(10, text.fontSize);
            Assert.NotNull(text.font);
        }

        [Fact]
        public void FitToChildsFitsTheAxesAskedWithTheMatchingLayoutGroup()
        {
            GameObject both = new GameObject("Both"), column = new GameObject("Column"), row = new GameObject("Row");
            // Traced from the asserts: the default fits both axes; (false) frees the horizontal
            // axis and adds a VerticalLayoutGroup; (false, false) frees the vertical axis and adds
            // a HorizontalLayoutGroup.
            UGUIUtility.FitToChilds(both);
            UGUIUtility.FitToChilds(column, false);
            UGUIUtility.FitToChilds(row, false, false);

            var preferred = ContentSizeFitter.FitMode.PreferredSize;
            var free = ContentSizeFitter.FitMode.Unconstrained;
            Assert.Equal((preferred, preferred), Fits(both));
            Assert.Equal((free, preferred), Fits(column));
            Assert.Equal((preferred, free), Fits(row));
            Assert.NotNull(column.GetComponent<VerticalLayoutGroup>());
            Assert.NotNull(row.GetComponent<HorizontalLayoutGroup>());
        }

        static (ContentSizeFitter.FitMode, ContentSizeFitter.FitMode) Fits(GameObject go)
        {
            var fitter = go.GetComponent<ContentSizeFitter>();
            return (fitter.horizontalFit, fitter.verticalFit);
        }

        /// <summary>
        /// The vertices are 0 bottom-left, 1 top-left, 2 top-right and 3 bottom-right, with x from
        /// −50 to 50 and y from −10 to 10, all in one colour.
        /// </summary>
        static VertexHelper Quad(Color32 color)
        {
            var mesh = new VertexHelper();
            mesh.AddUIVertexQuad(new[] { new Vector3(-50, -10), new Vector3(-50, 10), new Vector3(50, 10), new Vector3(50, -10) }
                .Select(p => new UIVertex { position = p, color = color }).ToArray());
            return mesh;
        }

        static Color32 VertexColor(VertexHelper mesh, int i)
        {
            var vertex = new UIVertex();
            mesh.PopulateUIVertex(ref vertex, i);
            return vertex.color;
        }

        [Fact]
        public void GradientTintsAGraphicsVerticesAcrossItsWidth()
        {
            var gradient = new GameObject("Title", typeof(Text)).AddComponent<Sniper.UI.Menus.Gradient>();
            var mesh = Quad(Color.white);

            // With its defaults, the gradient turns the left vertices 0 and 1 black and the right
            // vertex 2 white, so it varies along x.
            gradient.ModifyMesh(mesh);

            Assert.Equal((Color32)Color.black, VertexColor(mesh, 0));
            Assert.Equal((Color32)Color.black, VertexColor(mesh, 1));
            Assert.Equal((Color32)Color.white, VertexColor(mesh, 2));
        }

        [Fact]
        public void AVerticalAddingGradientBrightensUpwardsAndADisabledOneLeavesTheMesh()
        {
            var gradient = new GameObject("Title", typeof(Text)).AddComponent<Sniper.UI.Menus.Gradient>();
            gradient.GradientType = TypeGradient.Vertical;
            gradient.BlendMode = Blend.Add;
            var grey = new Color32(51, 51, 51, 255);
            var mesh = Quad(grey);

            // Vertical with Add: the bottom vertex 0 keeps its grey, and the top vertex 1 becomes
            // white, since 51 + 255 stops at 255 in each channel.
            gradient.ModifyMesh(mesh);
            Assert.Equal(grey, VertexColor(mesh, 0));
            Assert.Equal((Color32)Color.white, VertexColor(mesh, 1));

            // A disabled gradient leaves a fresh mesh's colours as they were.
            gradient.enabled = false;
            var untouched = Quad(grey);
            gradient.ModifyMesh(untouched);
            Assert.Equal(grey, VertexColor(untouched, 1));
        }
    }
}
