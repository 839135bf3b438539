/*
 * Checks UIPopupWindow's show and dismiss lifecycle and UIWindowManager's popup lookup.
 * CountingWindow, a subclass that counts OnLateEnable calls, stands in for a real popup, and
 * EngineLoop frames drive the deferred close, the fade and the back key.
 */
using System.Collections.Generic;
using TelneDor.Menu;
using UnityEngine;
using Xunit;

namespace Sniper.Tests
{
    public class WindowTests : EngineTest
    {
        /// <summary>
        /// Calls the base first so the popup's own late-enable work still runs before the count
        /// goes up.
        /// </summary>
        class CountingWindow : UIPopupWindow
        {
            public int LateEnables;
            protected override void OnLateEnable() { base.OnLateEnable(); LateEnables++; }
        }

        /// <summary>
        /// The optional parent lets the manager test place popups under the manager's transform.
        /// </summary>
        static CountingWindow Window(string name, Transform parent = null)
        {
            var go = Inspector.Prefab(name, typeof(CountingWindow));
            if (parent != null) go.transform.SetParent(parent);
            return go.GetComponent<CountingWindow>();
        }

        [Fact]
        public void DismissRaisesWillDismissOnceThenClosesAtTheEndOfTheFrameAndCallsBack()
        {
            var window = Window("Popup");
            var events = new List<string>();
            window.WillDismiss += w => events.Add("will");
            window.Show(w => events.Add("closed " + w.name));
            EngineLoop.Frame(0.1f);

            // The second Dismiss is ignored: WillDismiss fires once, the window stays active until
            // the frame ends, then the Show callback receives the window.
            window.Dismiss();
            window.Dismiss();
            Assert.True(window.gameObject.activeSelf);
            EngineLoop.Frame(0.1f);
            Assert.False(window.gameObject.activeSelf);
            Assert.Equal(new[] { "will", "closed Popup" }, events);

            window.Show();
            // Dismiss(true) closes at once; the count of 3 is the earlier two entries plus one new
            // "will", with no closed entry because this Show had no callback.
            window.Dismiss(true);
            Assert.False(window.gameObject.activeSelf);
            Assert.Equal(3, events.Count);
        }

        [Fact]
        public void WithACanvasGroupTheWindowFadesOutOverItsDismissTimeAndShowCancelsTheFade()
        {
            var window = Window("Faded");
            window.gameObject.AddComponent<CanvasGroup>();
            var group = window.GetComponent<CanvasGroup>();
            window.Show();

            // Alpha 0.5 after 0.1 s is consistent with a linear fade lasting 0.2 s, and the group
            // stops taking input at once.
            window.Dismiss();
            EngineLoop.Frame(0.1f);
            Assert.True(window.gameObject.activeSelf);
            Assert.False(group.interactable);
            Assert.Equal(0.5f, group.alpha, 3);

            // Showing mid-fade cancels the fade and restores full alpha.
            window.Show();
            EngineLoop.Run(0.5f);
            Assert.True(window.gameObject.activeSelf);
            Assert.Equal(1f, group.alpha);

            window.Dismiss();
            // After closing, alpha and interactable are back to 1 and true, so the next Show
            // starts visible.
            EngineLoop.Run(0.3f);
            Assert.False(window.gameObject.activeSelf);
            Assert.Equal(1f, group.alpha);
            Assert.True(group.interactable);
        }

        [Fact]
        public void OnLateEnableRunsOnceAfterEachShow()
        {
            var window = Window("Late");
            // OnLateEnable does not run inside Show but after a frame, and it runs again after a
            // reshow.
            window.Show();
            Assert.Equal(0, window.LateEnables);
            EngineLoop.Run(0.2f);
            Assert.Equal(1, window.LateEnables);

            window.Dismiss(true);
            window.Show();
            EngineLoop.Frame(0.1f);
            Assert.Equal(2, window.LateEnables);
        }

        [Fact]
        public void TheBackKeyClosesAPopupUnlessItCannotBeDismissed()
        {
            var popup = Window("Popup");
            popup.Show();
            // A back-key release while CanDismiss is false does nothing, and allowing dismissal
            // alone does not close the popup; only a later release does.
            popup.CanDismiss = false;
            Input.ReleaseKey(KeyCode.Escape);
            EngineLoop.Frame(0.1f);
            Assert.True(popup.gameObject.activeSelf);

            popup.CanDismiss = true;
            EngineLoop.Frame(0.1f);
            Assert.True(popup.gameObject.activeSelf);
            Input.ReleaseKey(KeyCode.Escape);
            EngineLoop.Frame(0.1f);
            Assert.False(popup.gameObject.activeSelf);
        }

        [Fact]
        public void TheManagerFindsItsPopupsShownOrNot()
        {
            var manager = new GameObject("Popups").AddComponent<UIWindowManager>();
            var rating = Window("RatingPopup", manager.transform);
            var quit = Window("QuitPopup", manager.transform);
            Window("Elsewhere");

            // Only popups under the manager are listed, in child order; a popup elsewhere is not
            // found by name, and only shown popups count as active.
            Assert.Equal(new UIPopupWindow[] { rating, quit }, manager.PopupWindows);
            Assert.Same(quit, manager.GetPopup("QuitPopup"));
            Assert.Null(manager.GetPopup("Elsewhere"));
            Assert.Equal(0, manager.ActivePopupCount);
            quit.Show();
            Assert.Equal(1, manager.ActivePopupCount);
        }
    }
}
