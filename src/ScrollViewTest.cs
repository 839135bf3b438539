/*
 * Shows a marker pinned to its parent's top or bottom corner while myTransform is scrolled out of
 * the viewport, and hides it while myTransform is inside. Each scroll value change compares world
 * heights and calls SetDisplay; the scroll and drag handlers only print.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollViewTest : MonoBehaviour, IScrollHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{ 
    public ScrollRect scroll;
    public Transform myTransform;
    public GameObject top;
    public GameObject bottom;
    // Start is called before the first frame update
    void Start()
    {
        top.SetActive(false);
        bottom.SetActive(false);
        scroll.onValueChanged.AddListener(OnValueChanged);
    }

    private void OnValueChanged(Vector2 normalizedPosition)
    {
        Vector3[] corners = new Vector3[4];

        // Corners come back bottom-left, top-left, top-right, bottom-right, so indexes 0 and 1
        // give the viewport's bottom and top in world space.
        scroll.viewport.GetWorldCorners(corners);
        Vector3 bottomLeft = corners[0];
        Vector3 topLeft = corners[1];
        if (bottomLeft.y > myTransform.position.y)
        {
            SetDisplay(bottom  );
        }
        else if (topLeft.y < myTransform.position.y)
        {
            SetDisplay(top);
        }
        else
        {
            SetDisplay(null);
        }
    }
    /// <summary>
    /// Only top is moved and shown, for either edge; bottom is just compared, and any other go,
    /// such as null, hides top.
    /// </summary>
    void SetDisplay(GameObject go)
    {
        top.SetActive(true);
        RectTransform tf =top.transform as  RectTransform;
        if (go == top)
        {                                              
            // Vector2.up is (0, 1): pivot and anchors at the parent's top-left corner, with zero
            // offset, put top flush there.
            tf.pivot = Vector2.up;
            tf.anchorMax = Vector2.up;
            tf.anchorMin = Vector2.up;
            tf.anchoredPosition = Vector2.zero;
        }
        else if(go== bottom)
        {
            tf.pivot = Vector2.zero;
            tf.anchorMax = Vector2.zero;
            tf.anchorMin = Vector2.zero;
            tf.anchoredPosition = Vector2.zero;
        }
        else
        {
            top.SetActive(false);
        }
    }

    public void OnScroll(PointerEventData eventData)
    {
        print("OnScroll");
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        print("OnBeginDrag");
    }

    public void OnDrag(PointerEventData eventData)
    {
        print("OnDrag:"+eventData.position);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        print("OnEndDrag");
    }
   
}
