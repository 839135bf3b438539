/*
 * Drives three scene helpers, ScrollViewTest, QuatetionTest and LayoutGroupDemo, through
 * EngineLoop frames and simulated input. Each test builds RectTransforms with Rect, sets the
 * helper's public fields directly, runs a frame and checks what the helper changed: a marker's
 * visibility and anchors, a camera's orbit, or rect heights.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Sniper.Tests
{
    /// <summary>The scroll marker, the orbiting camera and the layout sizer, as the engine drives them.</summary>
    public class DevHandlerTests : EngineTest
    {
        /// <summary>
        /// Each rect is 200 wide with the given height; a null parent leaves it at the scene root,
        /// and active false creates it hidden.
        /// </summary>
        static RectTransform Rect(string name, Transform parent = null, float height = 100, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent);
            var rect = (RectTransform)go.transform;
            rect.sizeDelta = new Vector2(200, height);
            go.SetActive(active);
            return rect;
        }

        [Fact]
        public void TheMarkerShowsAtTheEdgeTheItemIsScrolledPastAndHidesWhenItIsBack()
        {
            var scroll = new GameObject("Scroll").AddComponent<ScrollRect>();
            scroll.viewport = Rect("Viewport", null, 200);
            // A 200-high viewport over 400 of content, with a 100-high item inside the content.
            scroll.content = Rect("Content", null, 400);
            var item = Rect("Item", scroll.content);
            var marker = Rect("Marker");
            var test = new GameObject("Test").AddComponent<ScrollViewTest>();
            test.scroll = scroll;
            test.myTransform = item;
            test.top = marker.gameObject;
            test.bottom = Rect("Bottom").gameObject;
            EngineLoop.Frame(0.1f);
            // With nothing scrolled, the top marker starts hidden.
            Assert.False(marker.gameObject.activeSelf);

            // Sends a pointer delta straight to the ScrollRect's OnDrag, moving the content by y.
            void Drag(float y) => scroll.OnDrag(new PointerEventData(null) { delta = new Vector2(0, y) });
            // Scrolled 150 one way, the marker shows and is anchored at the bottom edge.
            Drag(-150);
            Assert.True(marker.gameObject.activeSelf);
            Assert.Equal(Vector2.zero, marker.anchorMin);

            // 300 the other way puts the marker's anchor and pivot at the top edge.
            Drag(300);
            Assert.Equal(Vector2.up, marker.anchorMin);
            Assert.Equal(Vector2.up, marker.pivot);

            // Returning to the starting offset hides the marker again.
            Drag(-150);
            Assert.False(marker.gameObject.activeSelf);
        }

        [Fact]
        public void ADragTurnsTheCameraAroundItsTargetAndWithoutOrAfterOneItCirclesSlowly()
        {
            var target = new GameObject("Target").transform;
            var camera = new GameObject("Camera").AddComponent<QuatetionTest>();
            camera.target = target;
            // The target sits at the origin, so the camera's distance is the length of its
            // position.
            camera.transform.position = new Vector3(0, 2, -10);
            EngineLoop.Frame(0.1f);
            var start = camera.transform.position;
            Assert.Equal(2f, start.y, 3);
            Assert.NotEqual(-10f, start.z);
            // Distance from (0, 2, -10) to the origin: 2² + 10² = 104, so √104 is kept while it
            // circles at height 2.
            Assert.Equal((float)System.Math.Sqrt(104), start.magnitude, 3);

            // The first pressed frame records the drag start before the mouse moves.
            Input.PressMouseButton(0);
            EngineLoop.Frame(0.1f);
            var before = camera.transform.position;
            // Moving the mouse a tenth of the screen height turns the camera 100 degrees around
            // the target at the same distance, still looking at it.
            Input.mousePosition = new Vector3(Screen.height / 10f, 0, 0);
            EngineLoop.Frame(0.1f);
            var after = camera.transform.position;
            Assert.Equal((float)System.Math.Sqrt(104), after.magnitude, 3);
            Assert.Equal(100f, Vector3.Angle(before, after), 1);
            Assert.Equal(0f, Vector3.Angle(camera.transform.forward, -after), 1);

            // With the mouse held still a frame changes nothing.
            EngineLoop.Frame(0.1f);
            Assert.Equal(after, camera.transform.position);

            // Once released it circles again at the same height.
            Input.ReleaseMouseButton(0);
            EngineLoop.Frame(0.1f);
            Assert.NotEqual(after, camera.transform.position);
            Assert.Equal(after.y, camera.transform.position.y, 3);
        }

        /// <summary>
        /// Pressing C sizes each active child to the sum of its active children, 30 + 50 = 80,
        /// skipping the hidden 100. The inactive third child keeps its 10, and the container
        /// becomes 80 + 80 = 160. The grid's spacing is asserted unchanged.
        /// </summary>
        [Fact]
        public void CSizesEachActiveChildToItsActiveChildrenAndTheContainerToTheirTotal()
        {
            var rect = Rect("Container");
            for (int i = 0; i < 3; i++)
            {
                var child = Rect("Child" + i, rect, 10, i < 2);
                Rect("A", child, 30);
                Rect("B", child, 50);
                Rect("Hidden", child, 100, false);
            }
            var demo = new GameObject("Demo").AddComponent<LayoutGroupDemo>();
            demo.rect = rect;
            var grid = rect.GetChild(0).Find("A").gameObject.AddComponent<GridLayoutGroup>();
            grid.cellSize = new Vector2(150, 30);
            grid.spacing = new Vector2(5, 5);

            Input.PressKey(KeyCode.C);
            EngineLoop.Frame(0.1f);
            Assert.Equal(80f, rect.GetChild(0).GetComponent<RectTransform>().sizeDelta.y);
            Assert.Equal(80f, ((RectTransform)rect.GetChild(1)).sizeDelta.y);
            Assert.Equal(10f, ((RectTransform)rect.GetChild(2)).sizeDelta.y);
            Assert.Equal(160f, rect.sizeDelta.y);
            Assert.Equal(new Vector2(5, 5), grid.spacing);
        }
    }
}
