using System.Linq;
using DG.Tweening;
using Sniper.UI.Menus;
using Sniper.UI.Menus.Mission;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Sniper.Tests
{
    public class MenuWidgetTests : EngineTest
    {
        /// <summary>
        /// Activation is set before parenting. Parenting keeps local values (worldPositionStays
        /// false).
        /// </summary>
        static GameObject Ui(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.SetActive(active);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        [Fact]
        public void ScrollToMiddleSnapsTheReleasedListToTheNearestItemAndReportsIt()
        {
            // Built inactive so the component's enable logic runs only after _scrollView is set.
            // With a width of 600 and items every 200, ShowNum comes out as 3.
            var go = Ui("Weapons", active: false);
            ((RectTransform)go.transform).sizeDelta = new Vector2(600, 200);
            var scroll = go.AddComponent<ScrollRect>();
            scroll.content = (RectTransform)Ui("Content", go.transform).transform;
            for (int i = 0; i < 4; i++)
            {
                var item = (RectTransform)Ui("Item" + i, scroll.content).transform;
                item.sizeDelta = new Vector2(180, 100);
                item.localPosition = new Vector3(200 * i, 0, 0);
            }
            var middle = Inspector.Set(go.AddComponent<UIScrollToMiddle>(), "_scrollView", scroll);
            int chosen = -1;
            middle.WeaponChoiceMove = i => chosen = i;
            go.SetActive(true);
            Assert.Equal(3, middle.ShowNum);

            middle.OnBeginDrag(new PointerEventData(null));
            // -230 is 1.15 item widths, so the release snaps to item 1 at -200 and reports index
            // 1.
            scroll.content.localPosition = new Vector3(-230, 0, 0);
            middle.OnEndDrag(new PointerEventData(null));
            EngineLoop.Run(1);

            Assert.Equal(1, chosen);
            Assert.Equal(-200, scroll.content.localPosition.x, 1);

            // Click(3) settles the content at -400 within a second.
            middle.Click(3);
            EngineLoop.Run(1);
            Assert.Equal(-400, scroll.content.localPosition.x, 1);
        }

        [Fact]
        public void TypeEffectTypesTheTextOneLetterAtATimeThenShowsTheCloseButton()
        {
            var close = new GameObject("Close").AddComponent<DOTweenAnimation>();
            close.transform.localScale = Vector3.zero;
            close.duration = 0.2f;
            var go = Ui("Tip", active: false);
            go.AddComponent<Text>().text = "Aim";
            Inspector.Set(go.AddComponent<TypeEffect>(), "_CloseBtn", close);
            go.SetActive(true);
            var text = go.GetComponent<Text>();
            // Enabling clears the text before typing starts.
            Assert.Equal("", text.text);

            // After 0.25 seconds two letters are shown, and the close button is still hidden.
            EngineLoop.Run(0.25f);
            Assert.Equal("Ai", text.text);
            Assert.Equal(Vector3.zero, close.transform.localScale);

            // Once the text is complete, the close button's 0.2-second tween scales it up.
            EngineLoop.Run(0.5f);
            Assert.Equal("Aim", text.text);
            Assert.Equal(Vector3.one, close.transform.localScale);
        }

        [Fact]
        public void TheCarouselShowsOnePictureAtATimeInTurnUntilLocked()
        {
            var go = new GameObject("Carousel");
            // Built inactive so enable runs after _pictures and _intervals are set.
            go.SetActive(false);
            var pictures = Enumerable.Range(0, 3).Select(i => new GameObject("Picture" + i).AddComponent<DOTweenAnimation>()).ToArray();
            foreach (var p in pictures) p.gameObject.SetActive(false);
            var carousel = go.AddComponent<UICarouselPicture>();
            Inspector.Set(carousel, "_pictures", pictures);
            Inspector.Set(carousel, "_intervals", 1f);
            go.SetActive(true);
            System.Func<int[]> shown = () => Enumerable.Range(0, 3).Where(i => pictures[i].gameObject.activeSelf).ToArray();

            EngineLoop.Frame(0.1f);
            // The first frame shows picture 1, not 0. Each interval then advances one picture,
            // wrapping from 2 back to 0.
            Assert.Equal(new[] { 1 }, shown());
            EngineLoop.Run(1.05f);
            Assert.Equal(new[] { 2 }, shown());
            EngineLoop.Run(1.05f);
            Assert.Equal(new[] { 0 }, shown());

            // Lock freezes the current picture.
            carousel.Lock = true;
            EngineLoop.Run(3);
            Assert.Equal(new[] { 0 }, shown());
        }

        [Fact]
        public void WordsSizeControlShrinksANewTextUntilItFitsItsHeight()
        {
            var go = Ui("Briefing", active: false);
            var text = go.AddComponent<Text>();
            go.AddComponent<WordsSizeControl>();
            go.SetActive(true);
            // A new Text starts at size 20. Seven lines shrink it to 17 within a second.
            Assert.Equal(20, text.fontSize);

            text.text = "1\n2\n3\n4\n5\n6\n7";
            EngineLoop.Run(1);
            Assert.Equal(17, text.fontSize);

            // Re-enabling neither resets the size nor shrinks it further.
            go.SetActive(false);
            go.SetActive(true);
            EngineLoop.Run(1);
            Assert.Equal(17, text.fontSize);
        }
    }
}
