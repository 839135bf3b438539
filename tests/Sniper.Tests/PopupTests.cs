/*
 * Tests the menu popups: the dialog, the message toast and the screen overlay. Each helper builds
 * the prefab with its serialized fields set the way the menus' prefab holds them. The dialog tests
 * cover the minimum view time before OK can close it, title/content parsing, sound playback and
 * opening the arsenal. The toast tests cover its three-second lifetime, restarting that time, and
 * keeping a single instance. The overlay test follows a delayed fade-in and a fade-out until its
 * tween completes.
 */
using System.Collections.Generic;
using DG.Tweening;
using Framework;
using Sniper.UI.Menus;
using TelneDor.Framework.SceneTransition;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sniper.Tests
{
    public class PopupTests : EngineTest
    {
        /// <summary>
        /// Creates a Text child under the parent, for labels that Find looks up by name.
        /// </summary>
        static Text TextOn(GameObject parent, string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform);
            return go.AddComponent<Text>();
        }

        /// <summary>
        /// Wraps a named clip, so tests can tell which sound was played by the clip's name.
        /// </summary>
        static AudioClipInfo Sound(string clip)
        {
            return Inspector.Set(new AudioClipInfo(), "_clip", new AudioClip { name = clip });
        }

        /// <summary>A dialog as the menus' prefab holds it: texts, sounds, a tween, an OK button wired to OnClose.</summary>
        static UIDialogPopup Dialog(float minViewTime, out Button ok)
        {
            // The OK button's listener calls OnClose directly, so a click goes through the
            // dialog's own minimum-time check.
            var go = Inspector.Prefab("DialogPopup", typeof(AudioSource), typeof(UIDialogPopup), typeof(DOTweenAnimation));
            var dialog = go.GetComponent<UIDialogPopup>();
            Inspector.Set(dialog, "_title", TextOn(go, "Title"));
            Inspector.Set(dialog, "_content", TextOn(go, "Content"));
            Inspector.Set(dialog, "_minViewTime", minViewTime);
            Inspector.Set(dialog, "_openSound", Sound("DialogOpen"));
            Inspector.Set(dialog, "_okSound", Sound("DialogOk"));
            Inspector.Set(dialog, "_tween", new List<DOTweenAnimation> { go.GetComponent<DOTweenAnimation>() });
            ok = TextOn(go, "Ok").gameObject.AddComponent<Button>();
            ok.onClick.AddListener(dialog.OnClose);
            return dialog;
        }

        [Fact]
        public void ADialogCannotBeDismissedBeforeItsMinimumTimeThenDismissesAndCallsBack()
        {
            StartGame();
            var dialog = Dialog(2f, out var ok);
            int closed = 0;
            // The text before '|' becomes the title. The last argument is the callback that counts
            // closes.
            dialog.SetInfo("Delivery|Your weapon arrives in 2 hours", true, () => closed++);
            dialog.Show();
            Assert.Equal("Delivery", dialog.transform.Find("Title").GetComponent<Text>().text);
            Assert.Equal("DialogOpen", dialog.GetComponent<AudioSource>().OneShots[0].name);

            // At 1 s, short of the 2 s minimum, OK is ignored and the callback is not called.
            EngineLoop.Run(1f);
            ok.onClick.Invoke();
            EngineLoop.Frame(0.1f);
            Assert.True(dialog.gameObject.activeSelf);
            Assert.Equal(0, closed);

            // At 2.1 s OK closes the dialog, calls back once and plays the OK sound on a separate
            // "One shot audio" object rather than on the dialog's own source. The dialog goes
            // inactive a frame later.
            EngineLoop.Run(1.1f);
            ok.onClick.Invoke();
            Assert.Equal(1, closed);
            Assert.Equal("DialogOk", GameObject.Find("One shot audio").GetComponent<AudioSource>().clip.name);
            EngineLoop.Frame(0.1f);
            Assert.False(dialog.gameObject.activeSelf);
        }

        [Fact]
        public void ADialogWithoutAMinimumTimeClosesAtOnceAndIsSilentWithAudioOff()
        {
            StartGame();
            App.AudioEnabled = false;
            var dialog = Dialog(0f, out var ok);
            // With no '|' the whole string serves as both title and content.
            dialog.SetInfo("No bar here");
            dialog.Show();
            Assert.Equal("No bar here", dialog.transform.Find("Title").GetComponent<Text>().text);
            Assert.Equal("No bar here", dialog.transform.Find("Content").GetComponent<Text>().text);
            Assert.Empty(dialog.GetComponent<AudioSource>().OneShots);

            ok.onClick.Invoke();
            EngineLoop.Frame(0.1f);
            Assert.False(dialog.gameObject.activeSelf);
        }

        [Fact]
        public void OpenArsenalDismissesTheDialogAndShowsTheArsenalScreen()
        {
            StartGame();
            // OpenArsenal needs the menu control and the arsenal screen wired, so both are set
            // before Show.
            var dialog = Dialog(0f, out _);
            var control = new GameObject("Menus").AddComponent<UIControl>();
            var arsenal = new GameObject("Arsenal").AddComponent<UIScreen>();
            Inspector.Set(dialog, "_menu", control);
            Inspector.Set(dialog, "_arsenal", arsenal);
            dialog.Show();
            dialog.OpenArsenal();
            EngineLoop.Frame(0.1f);
            Assert.False(dialog.gameObject.activeSelf);
            Assert.Same(arsenal, control.CurrentScreen);
        }

        /// <summary>
        /// The popup hides message, its child object, and writes into label, so tests can check
        /// visibility and text separately.
        /// </summary>
        static UIMessagePopup Toast(out GameObject message, out Text label)
        {
            var go = Inspector.Prefab("MessagePopup", typeof(UIMessagePopup));
            message = new GameObject("Message");
            message.transform.SetParent(go.transform);
            label = TextOn(message, "Label");
            Inspector.Set(go.GetComponent<UIMessagePopup>(), "messageObject", message);
            Inspector.Set(go.GetComponent<UIMessagePopup>(), "labelMessage", label);
            go.SetActive(true);
            return go.GetComponent<UIMessagePopup>();
        }

        [Fact]
        public void AToastHidesAfterItsTime()
        {
            Toast(out var message, out var label);
            // A key is looked up to its text; the toast then stays up until about 3 s, shown at
            // 2.9 s and hidden at 3.1 s.
            UIMessagePopup.ShowByKey("OptBackupSucceed");
            Assert.True(message.activeSelf);
            Assert.Equal("Your progress has been backed up.", label.text);
            EngineLoop.Run(2.9f);
            Assert.True(message.activeSelf);
            EngineLoop.Run(0.2f);
            Assert.False(message.activeSelf);
        }

        [Fact]
        public void ANewMessageRestartsTheToastsTimeAndASecondToastIsRemoved()
        {
            // A message shown before any toast exists is not kept, since the label later shows
            // only "second".
            UIMessagePopup.Show("dropped");
            Toast(out var message, out var label);
            // A second toast instance is removed within a frame, leaving one.
            Toast(out _, out _);
            EngineLoop.Frame(0.1f);
            Assert.Single(Object.FindObjectsOfType<UIMessagePopup>());

            UIMessagePopup.Show("first");
            EngineLoop.Run(2f);
            // 4 s after "first" the toast is still visible, because "second" at 2 s restarted its
            // 3 s time.
            UIMessagePopup.Show("second");
            EngineLoop.Run(2f);
            Assert.True(message.activeSelf);
            Assert.Equal("second", label.text);
        }

        [Fact]
        public void TheOverlayFadesInAfterItsDelayAndOutUntilItsTweenCompletes()
        {
            // The tween fades the image to alpha 1 over 0.5 s, and its step completion ends the
            // overlay's transition.
            var go = Inspector.Prefab("Overlay", typeof(Image), typeof(DOTweenAnimation), typeof(UIScreenOverlay));
            var image = go.GetComponent<Image>();
            var tween = go.GetComponent<DOTweenAnimation>();
            tween.animationType = DOTweenAnimation.AnimationType.Fade;
            tween.endValueFloat = 1f;
            tween.duration = 0.5f;
            var overlay = Inspector.Set(go.GetComponent<UIScreenOverlay>(), "_texture", image);
            Inspector.Set(overlay, "_tween", tween);
            tween.onStepComplete.AddListener(overlay.OnTweenStepCompleted);
            go.SetActive(true);
            EngineLoop.Frame(0.1f);
            // An overlay that is not transitioning keeps its image disabled.
            Assert.False(image.enabled);

            // With a 0.5 s delay, alpha is still 0 at 0.45 s; by 1.15 s the 0.5 s fade has
            // completed and the transition flag has cleared.
            overlay.TransitionIn(0.5f);
            EngineLoop.Run(0.45f);
            Assert.True(overlay.IsTrasitioning);
            Assert.Equal(0f, image.color.a);
            EngineLoop.Run(0.7f);
            Assert.False(overlay.IsTrasitioning);
            Assert.Equal(1f, image.color.a);
            Assert.True(image.enabled);

            // Fading out with no delay completes within 0.7 s and disables the image;
            // AfterTransitionOut then sets the color to transparent black.
            overlay.TransitionOut(0f);
            EngineLoop.Run(0.7f);
            Assert.False(overlay.IsTrasitioning);
            Assert.False(image.enabled);
            overlay.AfterTransitionOut();
            Assert.Equal(new Color(0, 0, 0, 0), overlay.Color);
        }
    }
}
