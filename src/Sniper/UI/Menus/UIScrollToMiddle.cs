/*
 * Snaps a ScrollRect's content so that one child sits at a fixed position, either after a drag or
 * on request. ResetChildPos precomputes one snap offset per active child from the size of the
 * first child and its gap to the second. Update then eases the content toward _targetPos while
 * _isCentering is set. Dragging clears that flag, and releasing picks the nearest offset and fires
 * every subscribed callback with its index, while SetTargetIndex and Click set the target
 * directly. Offsets run negative along x for horizontal lists and positive along y for vertical
 * ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Sniper.UI.Menus
{
    public class UIScrollToMiddle : MonoBehaviour, IEndDragHandler, IBeginDragHandler
    {
        /// <summary>
        /// Each of these callbacks that is subscribed receives the same snapped index when a drag
        /// ends; none of them is raised by SetTargetIndex or Click.
        /// </summary>
        public System.Action<int> WeaponChoiceMove;
        public System.Action<int> UpgradeChoiceMove;
        public System.Action<int> PackagesChoiceMove;
        public System.Action<int> BulletSkinChoiceMove;
        public System.Action<int> DailyTaskChoiceMove;
        public System.Action OnSalePageChanged;

        public ScrollDir Dir;
        public float MoveToCenterSpeed = 20f;

        /// <summary>
        /// Snap offsets for the content's local position, where index i belongs to the i-th active
        /// child; the list stays empty until ResetChildPos runs.
        /// </summary>
        List<float> _childrenPos = new List<float>();
        private bool _isCentering;
        private bool _isDragOn;
        private bool _tween;
        [SerializeField]
        private ScrollRect _scrollView;
        private float _targetPos;
        [SerializeField]
        private int _curCenterChildIndex;
        [SerializeField]
        private int _showNum;

        [SerializeField]
        private bool _isClone;

        Transform Content
        {
            get
            {
                return _scrollView.content;
            }
        }

        public int ShowNum
        {
            get { return _showNum; }
            set { _showNum = value; }
        }

        public int CurCenterChildIndex
        {
            get { return _curCenterChildIndex; }
        }

        /// <summary>
        /// Centres the child of that index; past the last it wraps to the first.
        /// </summary>
        public void SetTargetIndex(int index)
        {
            if (_childrenPos.Count == 0)
                return;

            // Indices past the end wrap around, so with 5 offsets index 7 centres child 2.
            _curCenterChildIndex = index % _childrenPos.Count;
            _targetPos = _childrenPos[_curCenterChildIndex];
            _isCentering = true;
        }

        /// <summary>
        /// Rebuilds the offsets from the current layout, so call it again after children are added,
        /// removed or toggled. Every step uses child 0 and its gap to child 1, so it needs at least
        /// one child and treats all items as the same size.
        /// </summary>
        public void ResetChildPos()
        {
            _childrenPos.Clear();

            switch (Dir)
            {
                case ScrollDir.Horizontal:
                    // Counts how many items fit: with a 620-wide view, 180-wide items and a 20
                    // gap, floor((620 + 20) / 200) gives 3.
                    _showNum = (int)(System.Math.Floor((_scrollView.GetComponent<RectTransform>().rect.width + GetOffsetWidth()) / (GetChildItemWidth(0) + GetOffsetWidth())));
                    float posX = 0;
                    _childrenPos.Add(posX);
                    // Only active children get an offset, but the stride still comes from child 0
                    // even when that child is inactive.
                    for (int i = 1; i < ActiveCount(Content); i++)
                    {
                        // Moving the content left brings later children into view, so horizontal
                        // offsets run 0, -200, -400 for a stride of 200.
                        posX -= (GetChildItemWidth(0) + GetOffsetWidth());
                        _childrenPos.Add(posX);
                    }
                    break;
                case ScrollDir.Vertical:
                    _showNum = (int)(System.Math.Floor((_scrollView.GetComponent<RectTransform>().rect.height + GetOffsetHeight()) / (GetChildItemHeight(0) + GetOffsetHeight())));
                    float posY = 0;
                    _childrenPos.Add(posY);
                    for (int i = 1; i < ActiveCount(Content); i++)
                    {
                        // Vertical offsets grow positive because moving the content up reveals the
                        // lower children.
                        posY += (GetChildItemHeight(0) + GetOffsetHeight());
                        _childrenPos.Add(posY);
                    }
                    break;
            }
        }

        public void Click(int number)
        {
            // number is 1-based and maps to (number - 1) * stride, negated when horizontal to match
            // the snap positions. With a stride of 200, number 3 gives 400 vertical and -400
            // horizontal.
            _targetPos = (float)(Dir == ScrollDir.Horizontal ? -ToMiddleFloat(number) : ToMiddleFloat(number));
            // Click sets only the target; _curCenterChildIndex and the callbacks are left as they
            // were.
            _isCentering = true;
        }

        /// <summary>
        /// Converts a 1-based item number to a content offset. number 1 gives 0.
        /// </summary>
        double ToMiddleFloat(int number)
        {
            double offset = 0;

            int index = number - 1;
            if (Dir == ScrollDir.Vertical)
            {
                offset = index * (GetChildItemHeight(0) + GetOffsetHeight());
            }
            else
            {
                offset = index * (GetChildItemWidth(0) + GetOffsetWidth());
            }

            return offset;

        }

        private void OnEnable()
        {
        }

        /// <summary>
        /// Resets only the stored index; the content's position and _targetPos stay unchanged.
        /// </summary>
        void OnDisable()
        {
            // index from 0 to n
            _curCenterChildIndex = 0;
        }

        void Awake()
        {
            // Clones skip the layout pass, which leaves _childrenPos empty, so SetTargetIndex does
            // nothing until ResetChildPos is called on them.
            if (!_isClone)
            {
                ResetChildPos();
            }
        }

        void Update()
        {
            if (_isCentering)
            {
                Vector3 formPos = Content.localPosition;
                switch (Dir)
                {
                    case ScrollDir.Horizontal:
                        // Lerp with t = MoveToCenterSpeed * deltaTime covers that fraction of the
                        // remaining distance each frame, about a third at speed 20 and 60 fps;
                        // once t reaches 1, Lerp clamps it and the content jumps straight to the
                        // target.
                        formPos.x = Mathf.Lerp(Content.localPosition.x, _targetPos, MoveToCenterSpeed * Time.deltaTime);
                        Content.localPosition = formPos;
                        // The 0.01 threshold ends the exponential ease, which would otherwise keep
                        // creeping toward the target; the content may stop up to 0.01 short of it.
                        if (System.Math.Abs(Content.localPosition.x - _targetPos) < 0.01f)
                        {
                            _isCentering = false;
                        }
                        break;
                    case ScrollDir.Vertical:
                        formPos.y = Mathf.Lerp(Content.localPosition.y, _targetPos, MoveToCenterSpeed * Time.deltaTime);
                        Content.localPosition = formPos;
                        if (System.Math.Abs(Content.localPosition.y - _targetPos) < 0.01f)
                        {
                            _isCentering = false;
                        }
                        break;
                }

            }

            // While _tween is set and no centring is running, this pulls the content back inside
            // [TargetMin, TargetMax], which is [0, (active count - 1) * stride]. It clears both
            // _tween and _isDragOn once the content is within 0.01 of the bound it last aimed at.
            if (_tween && !_isCentering)
            {
                switch (Dir)
                {
                    case ScrollDir.Horizontal:
                        if (Content.localPosition.x > TargetMax())
                        {
                            Content.localPosition = new Vector2(Mathf.Lerp(Content.localPosition.x, TargetMax(), MoveToCenterSpeed * Time.deltaTime), Content.localPosition.y);
                            _targetPos = TargetMax();
                        }
                        if (Content.localPosition.x < TargetMin())
                        {
                            Content.localPosition = new Vector2(Mathf.Lerp(Content.localPosition.x, TargetMin(), MoveToCenterSpeed * Time.deltaTime), Content.localPosition.y);
                            _targetPos = TargetMin();
                        }
                        if (System.Math.Abs(Content.localPosition.x - _targetPos) < 0.01f)
                        {
                            _tween = false;
                            _isDragOn = false;
                        }
                        break;
                    case ScrollDir.Vertical:
                        if (Content.localPosition.y > TargetMax())
                        {
                            Content.localPosition = new Vector2(Content.localPosition.x, Mathf.Lerp(Content.localPosition.y, TargetMax(), MoveToCenterSpeed * Time.deltaTime));
                            _targetPos = TargetMax();
                        }
                        if (Content.localPosition.y < TargetMin())
                        {
                            Content.localPosition = new Vector2(Content.localPosition.x, Mathf.Lerp(Content.localPosition.y, TargetMin(), MoveToCenterSpeed * Time.deltaTime));
                            _targetPos = TargetMin();
                        }
                        if (System.Math.Abs(Content.localPosition.y - _targetPos) < 0.01f)
                        {
                            _tween = false;
                            _isDragOn = false;
                        }
                        break;
                }

            }

        }

        /// <summary>
        /// 滑动放开
        /// </summary>
        /// <param name="eventData"></param>
        public void OnEndDrag(PointerEventData eventData)
        {
            // If Dir is neither direction, _targetPos is left unchanged, but centring still starts
            // and the callbacks still fire.
            switch (Dir)
            {
                case ScrollDir.Horizontal:
                    // The out argument writes the nearest index straight into _curCenterChildIndex
                    // before the callbacks below read it.
                    _targetPos = FindClosestChildPos(Content.localPosition.x, out _curCenterChildIndex);
                    break;
                case ScrollDir.Vertical:
                    _targetPos = FindClosestChildPos(Content.localPosition.y, out _curCenterChildIndex);
                    break;
            }
            _isCentering = true;
            if (WeaponChoiceMove != null)
            {
                WeaponChoiceMove(_curCenterChildIndex);
            }
            if (UpgradeChoiceMove != null)
            {
                UpgradeChoiceMove(_curCenterChildIndex);
            }
            if (PackagesChoiceMove != null)
            {
                PackagesChoiceMove(_curCenterChildIndex);
            }
            if (BulletSkinChoiceMove != null)
            {
                BulletSkinChoiceMove(_curCenterChildIndex);
            }
            if (DailyTaskChoiceMove != null)
            {
                DailyTaskChoiceMove(_curCenterChildIndex);
            }
            if (OnSalePageChanged != null)
            {
                OnSalePageChanged();
            }
        }

        /// <summary>
        /// 按下滑动
        /// </summary>
        /// <param name="eventData"></param>
        public void OnBeginDrag(PointerEventData eventData)
        {
            // Stops the ease so Update does not pull against the user's drag; the ScrollRect moves
            // the content itself until release.
            _isCentering = false;
        }

        /// <summary>
        /// 寻找中选子项
        /// </summary>
        /// <param name="currentPos"></param>
        /// <param name="curCenterChildIndex"></param>
        /// <returns></returns>
        float FindClosestChildPos(float currentPos, out int curCenterChildIndex)
        {
            // Scans linearly for the smallest distance, and the strict less-than keeps the lower
            // index on ties. With offsets 0, -200, -400 and a current position of -290, the
            // distances are 290, 90 and 110, giving index 1 and offset -200. An empty list returns
            // 0 with index -1.
            float closestPos = 0;
            float distance = Mathf.Infinity;

            curCenterChildIndex = -1;
            for (int i = 0; i < _childrenPos.Count; i++)
            {
                float childPos = _childrenPos[i];
                float distanceToChild = Mathf.Abs(childPos - currentPos);
                if (distanceToChild < distance)
                {
                    distance = distanceToChild;
                    closestPos = childPos;
                    curCenterChildIndex = i;
                }
            }

            return closestPos;
        }

        //Child
        float GetChildItemWidth(int index)
        {
            // Uses sizeDelta, which equals the item's size only when its anchors are not
            // stretched.
            return (Content.GetChild(index) as RectTransform).sizeDelta.x;
        }
        float GetChildItemHeight(int index)
        {
            return (Content.GetChild(index) as RectTransform).sizeDelta.y;
        }

        float GetOffsetWidth()
        {
            // The gap along x is child 1's x minus child 0's x minus child 0's width, for example
            // 200 - 0 - 180 = 20; a single child gives no gap.
            if (Content.childCount > 1)
                return Content.GetChild(1).localPosition.x - Content.GetChild(0).localPosition.x - GetChildItemWidth(0);
            else
            {
                return 0;
            }
        }

        float GetOffsetHeight()
        {
            // The operands are reversed from the horizontal case because lower children have
            // smaller y, so child0.y - child1.y stays positive.
            if (Content.childCount > 1)
                return Content.GetChild(0).localPosition.y - Content.GetChild(1).localPosition.y - GetChildItemHeight(0);
            else
            {
                return 0;
            }
        }

        float TargetMax()
        {
            // For n active children, ToMiddleFloat(n) is (n - 1) * stride, the offset of the last
            // item, so 3 items at 200 give 400; TargetMin is always 0.
            return (float)ToMiddleFloat(ActiveCount(Content));
        }

        float TargetMin()
        {
            return (float)ToMiddleFloat(1);
        }

        int ActiveCount(Transform group)
        {
            int count = 0;
            foreach (Transform t in group)
            {
                // activeSelf counts only children switched off directly, regardless of whether the
                // content's own parents are active.
                if (t.gameObject.activeSelf)
                    count++;
            }
            return count;
        }
    }
}
