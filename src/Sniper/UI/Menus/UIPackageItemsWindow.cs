/*
 * Drives one page of purchasable packs. Show toggles the page and rewinds its horizontal
 * scrollbar. Every frame, Update reads the scrollbar position to decide which of the two scroll
 * arrows to show, and arrow handling runs only while the currency grid has more than three
 * children. SetPopularGoods walks the same grid's children and keeps a capped count in
 * _mostPopularCoin.
 */
using UnityEngine;
using UnityEngine.UI;
using TelneDor.Util;

namespace Sniper.UI.Menus
{
	public class UIPackageItemsWindow : MonoBehaviour
	{
        [SerializeField]
        private float _offSetArrow = 23f;
        [SerializeField]
        private GameObject _leftArrow;
        [SerializeField]
        private GameObject _rightArrow;
        [SerializeField]
        private GridLayoutGroup _currencyGrid;
        [SerializeField]
        private UIScrollToMiddle _scrollCenter;
        [SerializeField]
        private RectTransform _topLeft;
        [SerializeField]
        private RectTransform _bottomRight;
        [SerializeField]
        private ScrollRect _gamesItemList;
        
        /// <summary>
        /// Reset to 0 at the start of every SetPopularGoods pass, and only ever incremented there,
        /// up to _scrollCenter.ShowNum.
        /// </summary>
        private int _mostPopularCoin;

        public void Show(bool show)
        {
            Utils.SetActiveFast(gameObject, show);
            // Rewinding the scrollbar to 0 puts the list at its left end, which CalUpdateArrows
            // then reads as the state that shows only the right arrow.
            if (_gamesItemList.horizontalScrollbar)
                _gamesItemList.horizontalScrollbar.value = 0;
        }

        /// <summary>
        /// Counts currency packs whose first currency item's Amount is below difference, up to at
        /// most _scrollCenter.ShowNum.
        /// </summary>
        public void SetPopularGoods(long difference)
        {
            _mostPopularCoin = 0;
            foreach (Transform itemPack in _currencyGrid.transform)
            {
                // Children without a UIStoreItemPack, and packs with no CurrencyItemData, are
                // skipped and never counted.
                UIStoreItemPack storeItemPack = itemPack.GetComponent<UIStoreItemPack>();
                if (storeItemPack)
                {
                    var firstItem = storeItemPack.Data.GetFirstItemOfType<CurrencyItemData>();
                    if (firstItem != null)
                    {
                        // Example: Amount 500 with difference 800 gives limit -300, so the pack
                        // counts; Amount 800 gives 0 and does not, because only a strictly
                        // negative limit qualifies.
                        long limit = firstItem.Amount - difference;
                        if (limit < 0)
                        {
                            if (_mostPopularCoin < _scrollCenter.ShowNum)
                                _mostPopularCoin++;
                            else
                                continue;
                        }
                    }
                }
            }
        }

        private void Update()
        {
            CalUpdateArrows();
            ShowAndDisableParticle(_currencyGrid.transform);
        }

        /// <summary>
        /// Counts the grid's direct children, since iterating a Transform visits each child,
        /// inactive ones included; four or more children turn the arrow logic on.
        /// </summary>
        bool GamesShowArrow()
        {
            int count = 0;
            foreach (Transform t in _currencyGrid.transform)
            {
                count++;
            }
            return count > 3;

        }

        private void CalUpdateArrows()
        {
            // Both arrow objects must be assigned. When the grid has three or fewer children, the
            // arrows keep whatever state they last had.
            if (GamesShowArrow() && _leftArrow && _rightArrow)
            {
                // The scrollbar value runs from 0 at the left to 1 at the right, and the 0.1 and
                // 0.9 bands count as the ends: a value of 0.05 shows only the right arrow, 0.95
                // only the left, and 0.5 both.
                if (_gamesItemList.horizontalScrollbar.value <= 0.1f)
                {
                    Utils.SetActiveFast(_leftArrow, false);
                    Utils.SetActiveFast(_rightArrow, true);
                }
                else if (_gamesItemList.horizontalScrollbar.value >= 0.9f)
                {
                    Utils.SetActiveFast(_rightArrow, false);
                    Utils.SetActiveFast(_leftArrow, true);
                }
                else
                {
                    Utils.SetActiveFast(_leftArrow, true);
                    Utils.SetActiveFast(_rightArrow, true);
                }
            }
        }

        void ShowAndDisableParticle(Transform Grid)
        {
        }
    }
}
