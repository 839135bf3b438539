using System.Collections.Generic;
using System.IO;
using System.Linq;
using Framework;
using Sniper.UI.Menus;
using TelneDor.Menu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sniper.Tests
{
    /// <summary>The menus scene as the editor holds it: screens listing their windows, the control, the popups.</summary>
    public class MenusTests : EngineTest
    {
        UIWindowManager _popups;

        static T Window<T>(string name, Transform parent = null) where T : UIWindow
        {
            var go = Inspector.Prefab(name, typeof(T));
            go.transform.SetParent(parent);
            return go.GetComponent<T>();
        }

        /// <summary>
        /// Sets the private window list and stack flag. Set returns the component.
        /// </summary>
        static UIScreen Screen(string name, bool canPushStack, params UIWindow[] windows)
        {
            var screen = new GameObject(name).AddComponent<UIScreen>();
            Inspector.Set(screen, "_windows", windows.ToList());
            return Inspector.Set(screen, "_canPushStack", canPushStack);
        }

        /// <summary>
        /// The control is activated only after wiring, and one frame lets it show the main screen.
        /// </summary>
        UIControl Control(UIScreen main, params UIScreen[] named)
        {
            _popups = new GameObject("Popups").AddComponent<UIWindowManager>();
            var go = Inspector.Prefab("Menus", typeof(UIControl));
            var control = go.GetComponent<UIControl>();
            Inspector.Set(control, "_mainScreen", main);
            Inspector.Set(control, "_screens", named.ToList());
            Inspector.Set(control, "_popups", _popups);
            Inspector.Set(control, "_quitPopup", Window<UIQuitGamePopup>("QuitPopup", _popups.transform));
            Inspector.Set(control, "_loadingPopup", Window<UILoadingPopup>("LoadingPopup", _popups.transform));
            go.SetActive(true);
            EngineLoop.Frame(0.1f);
            return control;
        }

        static Button ButtonOn(Component window, UnityEngine.Events.UnityAction onClick)
        {
            var button = window.gameObject.AddComponent<Button>();
            button.onClick.AddListener(onClick);
            return button;
        }

        [Fact]
        public void OpenAScreenThenAnotherThenGoBack()
        {
            StartGame();
            var user = new GameObject("UserPanel");
            var hubWindow = Window<UIWindow>("HubWindow");
            var arsenalWindow = Window<UIWindow>("ArsenalWindow");
            var upgradesWindow = Window<UIWindow>("UpgradesWindow");
            var back = Window<UIBackButtonWindow>("BackButton");
            Inspector.Set(back, "_userContainer", user);
            var backButton = ButtonOn(back, back.Back);
            var hub = Screen("Hub", true, hubWindow);
            var arsenal = Screen("Arsenal", true, arsenalWindow, back);
            var upgrades = Screen("MissionUpgrade", true, upgradesWindow, back);
            var control = Control(hub, arsenal, upgrades);
            // Set after Control because the back window needs the built control.
            Inspector.Set(back, "_menu", control);
            var shown = new List<string>();
            control.ScreenChanged += s => shown.Add(s.name);
            Assert.Same(hub, control.CurrentScreen);
            Assert.True(hubWindow.gameObject.activeSelf);

            control.ShowScreen(arsenal);
            Assert.False(hubWindow.gameObject.activeSelf);
            Assert.True(arsenalWindow.gameObject.activeSelf && back.gameObject.activeSelf);
            // While the back button shows, the user panel is hidden.
            Assert.False(user.activeSelf);

            // This reaches the listed screen named "MissionUpgrade".
            control.ShowScreen(App.MenusScreen.MissionUpgrade);
            Assert.False(arsenalWindow.gameObject.activeSelf);
            Assert.True(upgradesWindow.gameObject.activeSelf && back.gameObject.activeSelf);

            backButton.onClick.Invoke();
            Assert.Same(arsenal, control.CurrentScreen);
            backButton.onClick.Invoke();
            Assert.Same(hub, control.CurrentScreen);
            Assert.True(hubWindow.gameObject.activeSelf);
            Assert.False(back.gameObject.activeSelf);
            Assert.True(user.activeSelf);
            // Back navigation also raises ScreenChanged.
            Assert.Equal(new[] { "Arsenal", "MissionUpgrade", "Arsenal", "Hub" }, shown);
            // Only two one-shot sounds play across the whole flow.
            Assert.Equal(2, Object.FindObjectOfType<Music>().GetComponents<AudioSource>()[1].OneShots.Count);
        }

        [Fact]
        public void BackSkipsScreensThatDoNotStackAndReturningToAStackedScreenDropsWhatWasAbove()
        {
            var hub = Screen("Hub", true);
            var options = Screen("Options", false);
            var arsenal = Screen("Arsenal", true);
            var upgrades = Screen("Upgrades", true);
            var control = Control(hub);

            // Options cannot stack, so Back from Arsenal skips it to Hub.
            control.ShowScreen(options);
            control.ShowScreen(arsenal);
            control.BackAction();
            Assert.Same(hub, control.CurrentScreen);

            control.ShowScreen(arsenal);
            control.ShowScreen(upgrades);
            // Returning to a stacked Hub drops Arsenal and Upgrades. Back on Hub then asks to
            // quit.
            control.ShowScreen(hub);
            control.BackAction();
            Assert.Same(hub, control.CurrentScreen);
            Assert.True(_popups.GetPopup("QuitPopup").gameObject.activeSelf);
        }

        [Fact]
        public void BackWaitsForItsHandlersAndTheBackKeyForOpenPopups()
        {
            var hub = Screen("Hub", true);
            var arsenal = Screen("Arsenal", true);
            var control = Control(hub);
            control.ShowScreen(arsenal);

            // Any handler returning false blocks Back.
            System.Func<bool> tutorial = () => false;
            control.CanGoBack += tutorial;
            control.BackAction();
            Assert.Same(arsenal, control.CurrentScreen);
            control.CanGoBack -= tutorial;

            control.ShowLoading();
            // The back key acts on release. While the loading popup is open it is swallowed.
            Input.ReleaseKey(KeyCode.Escape);
            EngineLoop.Frame(0.1f);
            Assert.Same(arsenal, control.CurrentScreen);
            Assert.True(_popups.GetPopup("LoadingPopup").gameObject.activeSelf);
            control.HideLoading();
            Assert.Equal(0, _popups.ActivePopupCount);

            // With no popup open, the same key goes back.
            Input.ReleaseKey(KeyCode.Escape);
            EngineLoop.Frame(0.1f);
            Assert.Same(hub, control.CurrentScreen);
        }

        [Fact]
        public void QuitAsksAndYesQuitsTheApplication()
        {
            StartGame();
            Control(Screen("Hub", true));
            Input.ReleaseKey(KeyCode.Escape);
            EngineLoop.Frame(0.1f);
            var quit = (UIQuitGamePopup)_popups.GetPopup("QuitPopup");
            Assert.True(quit.gameObject.activeSelf);
            Assert.False(EngineLoop.HasQuit);

            // Quitting takes effect on the next frame and writes the save file under DataPath.
            ButtonOn(quit, quit.OnQuitClick).onClick.Invoke();
            EngineLoop.Frame(0.1f);
            Assert.True(EngineLoop.HasQuit);
            Assert.True(File.Exists(Path.Combine(DataPath, App.SaveFileName)));
        }
    }
}
