/*
 * Lays out a scrollable strip of promoted weapons with a matching row of page indicators, and
 * sends any selection on to the arsenal screen. OnEnable subscribes to scroll page changes,
 * inventory amount changes and weapon preview page changes, takes the valid promotion count as the
 * strip size, then builds both rows. OnDisable removes the same handlers. The three Show methods
 * set filters on the arsenal page first and only then ask the menu control to show the arsenal
 * screen, so the page holds the selection when it opens. Each UIWeaponSalesPin card calls
 * ShowBestSaleWeapon when clicked.
 */
using TelneDor.Core;
using TelneDor.Menu;
using TelneDor.Util;
using Sniper.UI.Menus.Arsenal;
using UnityEngine;
using UI = UnityEngine.UI;

namespace Sniper.UI.Menus
{
    public class UIShoppingMallWindow : UIWindow
    {
        [SerializeField]
        private UIControl _menu;

        [SerializeField]
        private UIScreen _arsenalScreen;

        [SerializeField]
        private UIArsenal _arsenalPage;

        [SerializeField]
        private Transform _weaponSaleGrid;

        [SerializeField]
        private GameObject _weaponSaleItem;

        [SerializeField]
        // 武器标题列表的栅格容器
        private Transform _weaponTitleGrid;

        [SerializeField]
        private GameObject _weaponTitleItem;

        [SerializeField]
        private UIScrollToMiddle _scrollCenter;

        [SerializeField]
        private UISaleWeaponAnimation _weaponAnimation;

        // 最热销售武器的数量
        [SerializeField]
        private int _bestSaleNum;

        //设置最热销售界面的背包UI
        public void ShowBestSaleWeapon(WeaponDatas.WeaponData weapon)
        {
            // Special weapons open the special view and are not filtered by category, so only one
            // of the two settings is written.
            if (weapon.IsSpecial)
            {
                _arsenalPage.ShowSpecial = true;
            }
            else
            {
                _arsenalPage.SelecetedCategory = weapon.WeaponCatagory;
            }

            _arsenalPage.SelectWeapon = weapon;

            _menu.ShowScreen(_arsenalScreen);
        }

        public void ShowWeaponByType(WeaponDatas.Category category)
        {
            _arsenalPage.SelecetedCategory = category;
            _menu.ShowScreen(_arsenalScreen);
        }

        public void ShowSpecialWeapon()
        {
            _arsenalPage.ShowSpecial = true;
            _menu.ShowScreen(_arsenalScreen);
        }

        private void OnEnable()
        {
            _scrollCenter.OnSalePageChanged += UpdateTitleUI;
            App.User.Inventory.ItemAmountChanged += HandleItemAmountChanged;

            _weaponAnimation.OnWeaponPageChanged += HandleWeaponChanged;

            // Without a promotion, _bestSaleNum keeps its earlier or inspector value; both update
            // methods then do nothing, because they check HasPromotion themselves.
            if (App.Offers.WeaponSale.HasPromotion)
            {
                _bestSaleNum = App.Offers.WeaponSale.ValidPromotions().Count;
            }

            UpdateUI();
        }

        protected override void OnDisable()
        {
            // The App singleton may already be gone during teardown, so the inventory unsubscribe
            // is guarded.
            if (Singleton<App>.IsVaild)
            {
                App.User.Inventory.ItemAmountChanged -= HandleItemAmountChanged;
            }

            _scrollCenter.OnSalePageChanged -= UpdateTitleUI;
            _weaponAnimation.OnWeaponPageChanged -= HandleWeaponChanged;
        }

        private void UpdateUI()
        {
            // The pins are filled first, because that step ends with ResetChildPos, and the
            // indicator pass reads _scrollCenter.CurCenterChildIndex afterwards.
            UpdateBestSaleUI();
            UpdateTitleUI();
        }

        private void UpdateBestSaleUI()
        {
            if (App.Offers.WeaponSale.HasPromotion)
            {
                // The grid grows to the promotion count but never shrinks: with 3 promotions and 1
                // child, 2 clones are added; with 3 promotions and 5 children, children 3 and 4
                // are only deactivated, so they can be reused later.
                if (_bestSaleNum > _weaponSaleGrid.childCount)
                {
                    int differenceQuantity = _bestSaleNum - _weaponSaleGrid.childCount;

                    for (int i = 0; i < differenceQuantity; i++)
                    {
                        var weaponObject = Instantiate(_weaponSaleItem);
                        weaponObject.transform.SetParent(_weaponSaleGrid);
                        // SetParent keeps the world position by default, so the clone's local
                        // transform is reset to fit inside the grid.
                        weaponObject.transform.ResetLocal();
                    }
                }
                else if (_weaponSaleGrid.childCount >= _bestSaleNum)
                {
                    for (int i = _bestSaleNum; i < _weaponSaleGrid.childCount; i++)
                    {
                        _weaponSaleGrid.GetChild(i).gameObject.SetActiveFast(false);
                    }
                }

                // cPosition indexes the promotion list in child order, and children past
                // _bestSaleNum are skipped here.
                int cPosition = 0;
                foreach (Transform t in _weaponSaleGrid)
                {
                    if (_bestSaleNum > cPosition)
                    {
                        var promotion = App.Offers.WeaponSale.ValidPromotions()[cPosition];
                        if (promotion == null)
                            continue;

                        t.GetComponent<UIWeaponSalesPin>().ShowWeaponData(promotion);
                        t.gameObject.SetActiveFast(true);
                        cPosition++;
                    }
                }

                // The scroller is reset after the pins are filled, so it works from the current
                // set of active children.
                _scrollCenter.ResetChildPos();
            }
        }

        /// <summary>
        /// Called from UpdateUI, from a scroll page change and from a preview page change. Only the
        /// indicator whose index equals the centered child gets SetValue(true): with 3 promotions
        /// and center index 1, only the second one does.
        /// </summary>
        private void UpdateTitleUI()
        {
            if (App.Offers.WeaponSale.HasPromotion)
            {
                //初始化副标题UI
                if (_bestSaleNum > _weaponTitleGrid.childCount)
                {
                    int differenceQuantity = _bestSaleNum - _weaponTitleGrid.childCount;

                    for (int i = 0; i < differenceQuantity; i++)
                    {
                        var weaponTitle = Instantiate(_weaponTitleItem);
                        weaponTitle.transform.SetParent(_weaponTitleGrid);
                        weaponTitle.transform.ResetLocal();
                        weaponTitle.SetActiveFast(true);
                    }
                }
                else if (_weaponTitleGrid.childCount > _bestSaleNum)
                {
                    for (int i = _bestSaleNum; i < _weaponTitleGrid.childCount; i++)
                    {
                        _weaponTitleGrid.GetChild(i).gameObject.SetActiveFast(false);
                    }
                }

                int cPosition = 0;
                foreach (Transform t in _weaponTitleGrid)
                {
                    // This bound uses the live ValidPromotions count, not _bestSaleNum.
                    if (App.Offers.WeaponSale.ValidPromotions().Count > cPosition)
                    {
                        t.GetComponent<UIRegionSmallItem>().SetValue(_scrollCenter.CurCenterChildIndex == cPosition);
                        t.gameObject.SetActiveFast(true);
                        cPosition++;
                    }
                }

                // 更新武器预览界面
                _weaponAnimation.Mount = _bestSaleNum;
                // The preview gets the page count and the centered index, so it stays on the pin
                // the scroller has centered.
                _weaponAnimation.CurrentIndex = _scrollCenter.CurCenterChildIndex;
            }
        }

        /// <summary>
        /// A change to any item's amount rebuilds both rows, and the arguments are ignored.
        /// </summary>
        private void HandleItemAmountChanged(ItemData item, int oldAmount, int newAmount) { UpdateUI(); }

        private void HandleWeaponChanged() { UpdateTitleUI(); }
    }
}
