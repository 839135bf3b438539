// Stand-in for UnityEngine.UI's scroll view and layout components: they hold their settings; nothing is laid out, and a drag on a scroll view moves its content.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public Scrollbar horizontalScrollbar { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        public virtual void OnBeginDrag(PointerEventData eventData) { }

        /// <summary>Moves the content by the pointer's delta along the axes it scrolls on, then reports where the viewport sits in it (0 to 1 from the bottom left).</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            content.anchoredPosition += new Vector2(horizontal ? eventData.delta.x : 0, vertical ? eventData.delta.y : 0);
            Vector3[] view = new Vector3[4], inner = new Vector3[4];
            viewport.GetWorldCorners(view);
            content.GetWorldCorners(inner);
            Vector2 hidden = inner[2] - inner[0] - (view[2] - view[0]);
            onValueChanged.Invoke(new Vector2(hidden.x > 0 ? (view[0].x - inner[0].x) / hidden.x : 0, hidden.y > 0 ? (view[0].y - inner[0].y) / hidden.y : 0));
        }

        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, PreferredSize = 2 }
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
    }
}

namespace UnityEngine
{
    [System.Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
    }
}
