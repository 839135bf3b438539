/*
 * Tests the options window and the settings it writes to App. The nested Window class rebuilds the
 * window with every toggle in its toggle group, each forwarding itself to its UIOptions handler.
 * Tests change controls, then restart the engine to check that the save restores both App's values
 * and the toggles' states. Other tests cover backup and restore through the message popup,
 * including the restart countdown and the failure messages, and also check muting, the Facebook
 * session buttons and the privacy link.
 */
using System.Linq;
using Facebook.Unity;
using Framework;
using Sniper.UI.Menus;
using TelneDor.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Sniper.Tests
{
    public class OptionsTests : EngineTest
    {
        /// <summary>The options window as the menus scene holds it: toggles in their groups, each wired to its handler.</summary>
        class Window
        {
            /// <summary>
            /// All fields are set in the constructor; toggles not returned here are still built and
            /// wired, since a group needs its partner to hand over the selection.
            /// </summary>
            public readonly UIOptions Options;
            public readonly Toggle Audio, Music, Low, High, InvertY, Accel, Left;
            public readonly Slider Speed;
            public readonly Text Version, UserId;
            public readonly GameObject FbLogin, FbLogout;

            /// <summary>
            /// Groups are made before their toggles, so turning on one toggle of a group (say Low)
            /// turns off the other toggles in it (say High), and both changes reach ToggleModified.
            /// </summary>
            public Window()
            {
                var go = Inspector.Prefab("Options");
                Options = go.AddComponent<UIOptions>();
                var quality = Group();
                Audio = Make("_audioToggle", Options.ToggleModified);
                Music = Make("_musicToggle", Options.ToggleModified);
                Low = Make("_PictureLowQuality", Options.ToggleModified, quality);
                Make("_PictureMiddleQuality", Options.ToggleModified, quality);
                High = Make("_PictureHighQuality", Options.ToggleModified, quality);
                var invert = Group();
                InvertY = Make("_invertYToggle", Options.OnSelectInvertY, invert);
                Make("_invertYNoToggle", Options.OnSelectNoInvertY, invert);
                var control = Group();
                Make("_controlTouchToggle", Options.OnSelectControlTouch, control);
                Accel = Make("_controlAccelToggle", Options.OnSelectControlAccel, control);
                var hand = Group();
                Left = Make("_leftHandToggle", Options.OnSelectLeftHand, hand);
                Make("_rightHandToggle", Options.OnSelectRightHand, hand);
                Speed = Child<Slider>("_moveSpeed");
                Version = Child<Text>("_versionLabel");
                UserId = Child<Text>("_userIdLabel");
                Inspector.Set(Options, "_fbLogin", FbLogin = new GameObject("Login"));
                Inspector.Set(Options, "_fbLoginOut", FbLogout = new GameObject("Logout"));
                // The window is activated only after every field is wired, so whatever UIOptions
                // does on enable can read the saved settings into the toggles.
                go.SetActive(true);
            }

            /// <summary>
            /// Creates a child named after the field and assigns it to that field. It reuses a
            /// component of type T that the new object already has (as with RectTransform) and
            /// otherwise adds one.
            /// </summary>
            T Child<T>(string field) where T : Component
            {
                var go = new GameObject(field, typeof(RectTransform));
                go.transform.SetParent(Options.transform);
                var component = go.GetComponent<T>() ?? go.AddComponent<T>();
                Inspector.Set(Options, field, component);
                return component;
            }

            ToggleGroup Group()
            {
                return new GameObject("Group").AddComponent<ToggleGroup>();
            }

            /// <summary>
            /// The listener ignores the new value and passes the toggle itself, matching handlers
            /// that take a Toggle and read its isOn.
            /// </summary>
            Toggle Make(string field, UnityAction<Toggle> handler, ToggleGroup group = null)
            {
                var toggle = Child<Toggle>(field);
                toggle.group = group;
                toggle.onValueChanged.AddListener(on => handler(toggle));
                return toggle;
            }
        }

        /// <summary>
        /// Activates a message popup whose message object is the label itself, and returns that
        /// label so tests can read the text the popup shows.
        /// </summary>
        static Text Toast()
        {
            var go = Inspector.Prefab("MessagePopup", typeof(UIMessagePopup));
            var label = new GameObject("Label").AddComponent<Text>();
            Inspector.Set(go.GetComponent<UIMessagePopup>(), "messageObject", label.gameObject);
            Inspector.Set(go.GetComponent<UIMessagePopup>(), "labelMessage", label);
            go.SetActive(true);
            return label;
        }

        /// <summary>
        /// The defaults are sound and music on, high quality, no inverted Y, touch control and
        /// right hand. Each change below flips one of them.
        /// </summary>
        [Fact]
        public void EachSettingChangesAppAndANewStartReadsItBackFromTheSave()
        {
            StartGame();
            var window = new Window();
            Assert.True(window.Audio.isOn && window.Music.isOn && window.High.isOn);
            Assert.False(window.InvertY.isOn || window.Accel.isOn || window.Left.isOn);

            window.Audio.isOn = false;
            window.Music.isOn = false;
            window.Low.isOn = true;
            window.InvertY.isOn = true;
            window.Accel.isOn = true;
            window.Left.isOn = true;
            window.Speed.value = 0.8f;
            // Deactivating the window comes before the checks on App's values.
            window.Options.gameObject.SetActive(false);
            Assert.False(App.AudioEnabled || App.MusicEnabled || App.UseTouchControl || App.HandRight);
            Assert.True(App.InvertYAxis);
            // Low quality is level 0 in QualitySettings.
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            Assert.Equal(0.8f, App.TouchSensivity);

            // Quit, then Reset, then StartGame simulates a fresh launch, so the values below can
            // only come from the save.
            EngineLoop.Quit();
            EngineLoop.Reset();
            StartGame();
            Assert.False(App.AudioEnabled || App.MusicEnabled || App.UseTouchControl || App.HandRight);
            Assert.True(App.InvertYAxis);
            Assert.Equal(0.8f, App.TouchSensivity);
            // A new window rebuilt after the restart must show the loaded settings, not the
            // defaults.
            window = new Window();
            Assert.True(window.Low.isOn && window.InvertY.isOn && window.Accel.isOn && window.Left.isOn);
            Assert.False(window.Audio.isOn || window.Music.isOn || window.High.isOn);
        }

        [Fact]
        public void BackupThenRestoreBringsAChangedSaveBackAndRestarts()
        {
            StartGame();
            var toast = Toast();
            var window = new Window();
            var app = App.Instance;
            window.Options.OnBackup();
            Assert.Equal("Your progress has been backed up.", toast.text);

            window.Audio.isOn = false;
            // A save changed after the backup (sound off, OptionAct set to 1) must be overwritten
            // by the restore.
            CustomPrefs.SetInt("OptionAct", 1);
            App.SaveGame();
            window.Options.OnRestoreClicked();
            // The countdown drops one per second: 3 at the click, 1 after 2.1 s, and the old App
            // instance is still alive.
            Assert.Equal("Progress restored, restarting in 3...", toast.text);
            EngineLoop.Run(2.1f);
            Assert.Equal("Progress restored, restarting in 1...", toast.text);
            Assert.Same(app, App.Instance);

            // After 5.1 s in all, a new App instance exists in the Menus state. It carries the
            // backed-up sound setting and OptionAct and the same user id.
            EngineLoop.Run(3);
            Assert.NotSame(app, App.Instance);
            Assert.Equal(App.AppState.Menus, App.State);
            Assert.True(App.AudioEnabled);
            Assert.Equal(0, CustomPrefs.GetInt("OptionAct"));
            Assert.Equal(app.UserId, App.Instance.UserId);
        }

        [Fact]
        public void ARestoreWithoutBackupOrAnOfflineBackupSaysWhyAndNothingRestarts()
        {
            StartGame();
            var toast = Toast();
            var window = new Window();
            var app = App.Instance;
            window.Options.OnRestoreClicked();
            Assert.Equal("No backup was found.", toast.text);

            // Reachability is restored in finally so that the faked offline state cannot leak into
            // later tests, even when OnBackup throws.
            Application.internetReachability = NetworkReachability.NotReachable;
            try
            {
                window.Options.OnBackup();
            }
            finally
            {
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
            Assert.Equal("Backup failed: " + App.OfflineError, toast.text);
            // Five seconds pass with no restart, since neither failure starts the countdown.
            EngineLoop.Run(5);
            Assert.Same(app, App.Instance);
        }

        [Fact]
        public void TurningSoundOrMusicOffMutesThePlayer()
        {
            StartGame();
            // The Music object's first source follows the music setting and the second the sound
            // setting: music off mutes only the first, and sound off with music on mutes only the
            // second.
            var sources = Object.FindObjectOfType<Music>().GetComponents<AudioSource>();
            App.MusicEnabled = false;
            Assert.Equal(new[] { true, false }, sources.Select(s => s.mute));
            App.AudioEnabled = false;
            App.MusicEnabled = true;
            Assert.Equal(new[] { false, true }, sources.Select(s => s.mute));
        }

        [Fact]
        public void TheWindowShowsVersionUserAndSessionLogsOutAndOpensThePrivacyPolicy()
        {
            // The test user is logged in before the game starts, so the window opens in the
            // logged-in state with only the logout button shown.
            FB.LogInTestUser();
            StartGame();
            var window = new Window();
            Assert.Equal("v1.0(1)", window.Version.text);
            Assert.Equal(App.Instance.UserId, window.UserId.text);
            Assert.True(window.FbLogout.activeSelf);
            Assert.False(window.FbLogin.activeSelf);

            // The same handler logs out when a session exists and swaps which button is shown.
            window.Options.OnFBLoginout();
            Assert.False(App.Facebook.IsLoggedIn);
            Assert.True(window.FbLogin.activeSelf);
            Assert.False(window.FbLogout.activeSelf);

            window.Options.OnPrivatePlicyClicked();
            Assert.Equal("http://studio.example/2018/02/privacy-policy.html", Application.LastOpenedURL);
        }
    }
}
