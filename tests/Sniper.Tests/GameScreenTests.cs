/*
 * Builds a UIScreenManager prefab with three UIScreen children, each carrying a local marker type,
 * and a UIWindowManager with two popup windows, linked through _popupsWindowManager. Tests show
 * screens one at a time and queue popups, advancing the queue with Dismiss followed by
 * OnClosePopup.
 */
using Sniper.UI.Game.GameScreen;
using TelneDor.Menu;
using UnityEngine;
using Xunit;

namespace Sniper.Tests
{
    /// <summary>The level's canvas as the editor holds it: screens below the manager, popups below the window manager.</summary>
    public class GameScreenTests : EngineTest
    {
        /// <summary>
        /// Marker types only; ZoomHudScreen derives from HudScreen so a test can check that screens
        /// match by exact type.
        /// </summary>
        class HudScreen : MonoBehaviour { }
        class ZoomHudScreen : HudScreen { }
        class PauseScreen : MonoBehaviour { }
        class WinPopup : UIPopupWindow { }
        class RewardPopup : UIPopupWindow { }

        readonly UIScreenManager _manager;

        public GameScreenTests()
        {
            var go = Inspector.Prefab("Screens", typeof(UIScreenManager));
            foreach (var screen in new[] { typeof(HudScreen), typeof(ZoomHudScreen), typeof(PauseScreen) })
                Inspector.Prefab(screen.Name, typeof(UIScreen), screen).transform.SetParent(go.transform);
            var popups = new GameObject("Popups").AddComponent<UIWindowManager>();
            foreach (var popup in new[] { typeof(WinPopup), typeof(RewardPopup) })
                Inspector.Prefab(popup.Name, popup).transform.SetParent(popups.transform);
            _manager = Inspector.Set(go.GetComponent<UIScreenManager>(), "_popupsWindowManager", popups);
            // The manager is activated only after its screens and popups are attached.
            go.SetActive(true);
        }

        [Fact]
        public void ShowsOneScreenAtATimeAndQueuedPopupsOneAfterAnother()
        {
            _manager.ShowScreen<PauseScreen>();
            Assert.True(_manager.GetScreen<PauseScreen>().gameObject.activeSelf);
            _manager.ShowScreen<HudScreen>();
            Assert.True(_manager.GetScreen<HudScreen>().gameObject.activeSelf);
            Assert.False(_manager.GetScreen<PauseScreen>().gameObject.activeSelf);

            var win = _manager.GetPopup<WinPopup>();
            var reward = _manager.GetPopup<RewardPopup>();
            // Two popups asked for in a row: the first shows, the second waits.
            _manager.ShowPopup<WinPopup>();
            _manager.ShowPopup<RewardPopup>();
            Assert.True(win.gameObject.activeSelf);
            Assert.False(reward.gameObject.activeSelf);

            win.Dismiss(true);
            // Dismiss alone does not advance; OnClosePopup is what opens the queued popup.
            _manager.OnClosePopup();
            Assert.True(reward.gameObject.activeSelf);
        }

        [Fact]
        public void AScreenMatchesOnlyItsExactTypeAndAnUnknownPopupIsNotQueued()
        {
            _manager.ShowScreen<ZoomHudScreen>();
            // Showing HudScreen hides ZoomHudScreen even though it derives from HudScreen.
            _manager.ShowScreen<HudScreen>();
            Assert.False(_manager.GetScreen<ZoomHudScreen>().gameObject.activeSelf);

            // PauseScreen is not among the popups, so nothing is queued and WinPopup shows at
            // once; after it closes none follows.
            _manager.ShowPopup<PauseScreen>();
            _manager.ShowPopup<WinPopup>();
            Assert.True(_manager.GetPopup<WinPopup>().gameObject.activeSelf);
            _manager.GetPopup<WinPopup>().Dismiss(true);
            _manager.OnClosePopup();
            Assert.False(_manager.GetPopup<WinPopup>().gameObject.activeSelf);
        }
    }
}
