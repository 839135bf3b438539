/*
 * Draws one item of a store pack as a tile and opens its details when tapped. Show stores the
 * ItemDataPack and switches the tile between a weapon layout (tier label, name, weapon icon, wide
 * background) and a plain-item layout (amount, icon, narrow background). ShowInfo later reads the
 * stored pack. Weapons go to the shopping mall window. Other items fill the mod popup, raise the
 * tapped object's Canvas with Highlight and lower it again from the popup's close callback. Show
 * must run before ShowInfo, or ShowInfo does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Store;
using Player.Mod.UI;
using TelneDor.Menu;

namespace Sniper.UI.Menus
{
    public class UIGoodsInfoPin : MonoBehaviour
    {
        [SerializeField]
        private UIShoppingMallWindow _shoppingMall;
        [SerializeField]
        private Image _goodsBgIcon;
        [SerializeField]
        private Text _mount;
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Image _weaponIcon;
        [SerializeField]
        private GameObject _plusIcon;
        [SerializeField]
        private UIModNotownedPopup _modPopup;
        [SerializeField]
        private Text _regionNum;
        [SerializeField]
        private Text _weaponName;
        [SerializeField]
        private GameObject _regionObject;
        [SerializeField]
        private GameObject _regionPass;
        [SerializeField]
        private float _bigBgValue = 520;
        [SerializeField]
        private float _smallBgValue = 187;
        [SerializeField]
        private Sprite _bigBg;
        [SerializeField]
        private Sprite _smallBg;

        /// <summary>
        /// Set by Show; while it is still null, ShowInfo ignores taps.
        /// </summary>
        private ItemDataPack _itemData;

        /// <summary>
        /// isLast hides the trailing plus sign so a pack reads as item + item. Weapons get the
        /// wide background and other items the narrow one; height stays 293 either way.
        /// </summary>
        public void Show(ItemDataPack item, bool isLast = false)
        {
            _itemData = item;

            this._plusIcon.SetActive(!isLast);
            _icon.preserveAspect = true;

            // Computed once and used to toggle the two layouts' objects in opposing pairs, so the
            // other layout's widgets are hidden.
            var isWeapon = _itemData.Item is WeaponDatas.WeaponData;
           
            _mount.transform.parent.gameObject.SetActive(!isWeapon);
            _regionObject.SetActive(isWeapon);
            _weaponName.transform.parent.gameObject.SetActive(isWeapon);
            
            _icon.gameObject.SetActive(!isWeapon);
            _weaponIcon.gameObject.SetActive(isWeapon);

            if (_itemData.Item is WeaponDatas.WeaponData)
            {
                  GetComponent<RectTransform>().sizeDelta = new Vector2(_bigBgValue, 293);

                // The tier gets an R prefix, so a Tier of 3 shows "R3".
                _regionNum.text = "R"+ (_itemData.Item as WeaponDatas.WeaponData).Tier;
                _weaponName.text = _itemData.Item.Title;
                _weaponIcon.sprite = item.Item.Icon;
                _regionPass.SetActive((_itemData.Item as WeaponDatas.WeaponData).IsTierUsabe);
                _goodsBgIcon.sprite = _bigBg;
                // A usable tier gets dark brown text and shows the pass object; otherwise the text
                // is orange.
                _regionNum.color = (_itemData.Item as WeaponDatas.WeaponData).IsTierUsabe ? new Color(89/255f, 42 / 255f, 0 / 255f, 1) : new Color(1, 165 / 255f, 31 / 255f, 1 );
            }
            else
            {
                GetComponent<RectTransform>().sizeDelta = new Vector2(_smallBgValue, 293);
                _mount.text = item.Amount.ToString();
                _icon.sprite = item.Item.Icon;
                _goodsBgIcon.sprite = _smallBg;
            }

        }

        /// <summary>
        /// Passes the weapon straight to the shopping mall window; ShowInfo calls this for weapon
        /// items.
        /// </summary>
        public void Click(WeaponDatas.WeaponData weapon)
        {
            _shoppingMall.ShowBestSaleWeapon(weapon);
        }

        public void ShowInfo(GameObject target)
        {
            if ( _itemData != null)
            {
               

                if (_itemData.Item is WeaponDatas.WeaponData)
                {
                    Click(_itemData.Item as WeaponDatas.WeaponData);
                }
                else
                {
                    _modPopup.SetupInfo(_itemData.Item.Title, _itemData.Item.Description);
                  
                    Highlight(target);
                    // The popup's callback calls HideHighlight, so the Canvas returns to its
                    // earlier sortingOrder once the callback runs.
                    _modPopup.Show(target.transform.position, (UIWindow window) =>
                    {
                        HideHighlight(target);
                    });
                }
            }
        }

        /// <summary>
        /// target must carry a Canvas. Two Highlight calls without a HideHighlight between them leave
        /// sortingOrder 20 higher.
        /// </summary>
        public void Highlight(GameObject target)
        {
            target.GetComponent<Canvas>().overrideSorting = true;
            target.GetComponent<Canvas>().sortingLayerName = "UI After Particle";
            // Adds to the current value instead of setting it, so the subtraction in HideHighlight
            // restores the prior order.
            target.GetComponent<Canvas>().sortingOrder += 10;
        }

        public void HideHighlight(GameObject target)
        {
            target.GetComponent<Canvas>().overrideSorting = false;
            // Turns overrideSorting off but leaves sortingLayerName as Highlight set it.
            target.GetComponent<Canvas>().sortingOrder -= 10;
        }
    }
}
