/*
 * Flips a Toggle on a tap that starts and ends at nearly the same spot. The press point and the
 * drop point are both projected into world space on m_ThisRt's plane, and the toggle switches only
 * when they lie less than 0.1 units apart.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIToggleMove : MonoBehaviour, IPointerDownHandler, IDropHandler
{
    protected RectTransform m_ThisRt = null;
    protected Vector3 m_StartDrag;
    protected Vector3 m_EndDrag;
    [SerializeField]
    protected Toggle _toggle;

    public void OnPointerDown(PointerEventData eventData)
    {
        RectTransformUtility.ScreenPointToWorldPointInRectangle(m_ThisRt, eventData.position, eventData.enterEventCamera, out m_StartDrag);
    }

    public void OnDrop(PointerEventData eventData)
    {
        RectTransformUtility.ScreenPointToWorldPointInRectangle(m_ThisRt, eventData.position, eventData.enterEventCamera, out m_EndDrag);
        if (Vector3.Distance(m_StartDrag, m_EndDrag) < 0.1f)
        {
            if (_toggle)
            {
                _toggle.isOn = !_toggle.isOn;
            }
        }
    }
}
