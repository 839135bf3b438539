using Sniper.UI.Menus;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Sniper.Tests
{
    public class MenuWidgetTests : EngineTest
    {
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
            scroll.content.localPosition = new Vector3(-230, 0, 0);
            middle.OnEndDrag(new PointerEventData(null));
            EngineLoop.Run(1);

            Assert.Equal(1, chosen);
            Assert.Equal(-200, scroll.content.localPosition.x, 1);
        }
    }
}
