/*
 * Places a popup near a screen point. It flips the popup vertically when it would extend below the
 * canvas and slides it into place with a short tween. It also shifts the background's horizontal
 * pivot when the container crosses a side edge of the canvas.
 */
using DG.Tweening;
using TelneDor.Menu;
using System;
using UnityEngine;

namespace Player.Mod.UI
{
    public class UIModPopupEx : UIPopupWindow
    {
        [SerializeField] private Vector2     _offset;
        [SerializeField] protected RectTransform _container;
        [SerializeField] private RectTransform     _bgRect;
        [SerializeField] private RectTransform     _canvasRect;
        [SerializeField, Range(0, 1)] private float _deltaRate = 0.4f;

        virtual public void Show(Vector3 pos, Action<UIWindow> callback)
        {
            _container.position = pos;

            float offsetY = 0;
            var canvasSize = _canvasRect.sizeDelta;

            // Example: with canvas height 1000, a bottom edge plus offset of -600 falls below
            // -500. Both rects are then mirrored and the offset is applied downward.
            if (_container.offsetMin.y + _offset.y < -canvasSize.y * 0.5f)
            {
                offsetY += -_offset.y;
                _container.localScale = new Vector3(1, -1, 1);
                _bgRect.localScale = new Vector3(1, -1, 1);
            }
            else
            {
                offsetY += _offset.y;
                _container.localScale = new Vector3(1, 1, 1);
                _bgRect.localScale = new Vector3(1, 1, 1);
            }

            float anchoredY = _container.anchoredPosition.y + offsetY;
            // Starts _deltaRate of the way to the target and tweens the rest over 0.3 seconds. For
            // example, offsetY 100 with rate 0.4 starts 40 up and ends 100 up.
            _container.anchoredPosition += new Vector2(_offset.x, offsetY*_deltaRate);
            _container.DOAnchorPosY(anchoredY, 0.3f);

            var pivot = new Vector2(0.5f, 0.5f);
            _bgRect.pivot = pivot;
            if (_container.offsetMin.x < -canvasSize.x * 0.5)
            {
                // Example: canvas width 1000, container width 400 and left edge at -550 give
                // (-550+500)/400 = -0.125, so pivot.x becomes 0.375.
                pivot.x += (_container.offsetMin.x + canvasSize.x * 0.5f) / _container.sizeDelta.x;
            }
            else if (_container.offsetMax.x > canvasSize.x * 0.5)
            {
                pivot.x += (_container.offsetMax.x - canvasSize.x * 0.5f) / _container.sizeDelta.x;
            }

            _bgRect.pivot = pivot;

            Show(callback);
        }
    }
}
