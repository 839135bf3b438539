/*
 * Shows one promoted weapon as a card: title, time left, discount and price rows come from the
 * first item of a promotion. A dedicated camera renders a 3D store model of the weapon into a
 * RawImage. If the weapon's assets are not ready, ShowWeapon requests them and marks the weapon as
 * pending; Update then checks each frame and builds the model once IsReady becomes true. Clicking
 * the card passes the weapon to the shopping mall window, which opens the arsenal on it. The card
 * owns the spawned model and its extra prefabs, and destroys them before spawning new ones.
 */
using System.Collections.Generic;
using TelneDor.Util;
using UnityEngine;

namespace Sniper.UI.Menus
{
    using UI = UnityEngine.UI;

    public class UIWeaponSalesPin : MonoBehaviour
    {
        [SerializeField]
        private UIShoppingMallWindow _shoppingMall;

        [SerializeField]
        private Camera _weaponCamera;

        [SerializeField]
        private Transform _weaponSlot;

        [SerializeField]
        private UIWeaponDownloadStatus _weaponDownloadStatus;

        [SerializeField]
        private UI.RawImage _weaponIcon;

        [SerializeField]
        private UI.Text _titleName;

        [SerializeField]
        private UI.Text _discountText;

        [SerializeField]
        private GameObject _discountObject;

        [SerializeField]
        private UI.Text _timeText;

        [SerializeField]
        private GameObject _timeObject;

        [SerializeField]
        private UI.Text _goldText;

        [SerializeField]
        private UI.Text _offGoldText;

        [SerializeField]
        private GameObject _goldTextObject;

        [SerializeField]
        private GameObject _rmbTextObject;

        [SerializeField]
        private UI.Text _rmbText;

        [SerializeField]
        private UI.Text _offRmbText;

        [SerializeField]
        private GameObject _specialObject;

        /// <summary>
        /// The model currently spawned under _weaponSlot, together with the extra prefab instances
        /// in _storeAdditionObject; they are replaced on each successful ShowWeapon.
        /// </summary>
        private WeaponStore _weaponStoreInstance;
        private WeaponDatas.WeaponData _weapon;
        /// <summary>
        /// Set while the weapon's assets are still loading; Update clears it once ShowWeapon has
        /// run on the ready path.
        /// </summary>
        private WeaponDatas.WeaponData _pendingWeapon;

        private List<GameObject> _storeAdditionObject = new List<GameObject>();

        /// <summary>
        /// _weapon stays null until ShowWeaponData has received a promotion with at least one item.
        /// </summary>
        public void Click() { _shoppingMall.ShowBestSaleWeapon(_weapon); }

        protected void Update()
        {
            if (_pendingWeapon != null && _pendingWeapon.IsReady)
            {
                ShowWeapon();
                _pendingWeapon = null;
            }
        }

        public void ShowWeaponData(Store.Offer.WeaponSalePromotion promotion)
        {
            // The time text is always written, but its object is shown only for promotions that
            // have an expire date.
            _timeText.text = TimeUtils.FormatTimeSpanShorter(promotion.TimeLeft);
            _timeObject.SetActiveFast(promotion.HasExpireDate);

            // A promotion with no items changes only the time row, and the card keeps its earlier
            // weapon and texts.
            if (promotion.Items.Count > 0)
            {
                var promotionItem = promotion.Items[0];
                _weapon = promotionItem.WeaponData;
                _titleName.text = _weapon.Title;

                // The render texture is made once per card (1024x1024 with a 16-bit depth buffer)
                // and serves as both the camera target and the RawImage texture; later calls reuse
                // it.
                if (_weaponIcon.texture == null)
                {
                    var renderTex = new RenderTexture(1024, 1024, 16);
                    _weaponIcon.texture = _weaponCamera.targetTexture = renderTex;
                }

                // These read _weapon, so they must run after it is assigned above.
                UpdateSpecialUI();
                UpdateDiscountUI();
                ShowWeapon();
            }
        }

        private void ShowWeapon()
        {
            if (_weapon.IsReady)
            {
                if (_weaponStoreInstance != null)
                {
                    // DestroyImmediate removes the old model and its add-ons in this same frame,
                    // before the new model is parented to the same slot.
                    DestroyImmediate(_weaponStoreInstance.gameObject);
                }

                if (_storeAdditionObject.Count > 0)
                {
                    foreach (var addition in _storeAdditionObject)
                    {
                        DestroyImmediate(addition);
                    }
                }

                _storeAdditionObject.Clear();

                _weaponStoreInstance = Instantiate(_weapon.PrefabStore).GetComponent<WeaponStore>();
                // The model is set up as a still display with all parts: no ground clip, no part
                // tween, maximum parts shown.
                _weaponStoreInstance.ShowGroundClip = false;
                _weaponStoreInstance.ShowPartWithTween = false;
                _weaponStoreInstance.ShowMaxPart = true;

                _weaponStoreInstance.Data = _weapon;

                foreach (var additionPrefab in _weapon.AdditionalPrefabStore)
                {
                    var add = Instantiate(additionPrefab);
                    // The add-ons are parented to the model so they move with it, and they are
                    // also kept in the list so they can be destroyed on the next rebuild.
                    add.transform.parent = _weaponStoreInstance.transform;
                    _storeAdditionObject.Add(add);
                }

                _weaponStoreInstance.transform.SetParent(_weaponSlot);

                // After reparenting, local position and rotation are set to zero so the model sits
                // at the slot origin, in view of the slot's camera.
                _weaponStoreInstance.transform.localPosition = Vector3.zero;
                _weaponStoreInstance.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            else
            {
                // On this path the assets are only requested; Update calls ShowWeapon again once
                // IsReady becomes true.
                _pendingWeapon = _weapon;
                _weapon.Request();
            }
            // The download status follows the current weapon on both paths, so it can show
            // progress while the model is pending.
            _weaponDownloadStatus.SelectedWeapon = _weapon;
        }

        private void UpdateDiscountUI()
        {
            if (_discountObject == null || _discountText == null)
            {
                return;
            }

            // The weapon is read through its discount interface; a null _weapon turns off the
            // discount badge and stops here.
            Store.IDiscountableBuyable buyable = _weapon;

            if (buyable == null)
            {
                _discountObject.SetActive(false);
                return;
            }

            // The shown percent uses OverrideShownDiscount when it is positive and Discount
            // otherwise: Discount 0.25 with no override gives 25, and an override of 0.3 gives 30.
            // The badge is shown only when Discount itself is positive.
            _discountText.text = string.Format
            (
                Localization.Get("ShopOffset", true),
                (buyable.OverrideShownDiscount > 0 ? buyable.OverrideShownDiscount : buyable.Discount) * 100f
            );
            _discountObject.SetActive(buyable.Discount > 0);

            // The soft currency row applies to soft-only and soft-and-hard weapons. A locked
            // weapon reads the EvenIfLocked prices, and without a discount the row is hidden in
            // both cases.
            if (_weapon.CurrencyType == WeaponDatas.WeaponData.WeaponCurrencyType.SoftWeapon || _weapon.CurrencyType == WeaponDatas.WeaponData.WeaponCurrencyType.SoftHardWeapon)
            {
                if (!_weapon.IsSoftCurrencyPurchaseLocked)
                {
                    if (buyable.Discount > 0)
                    {
                        _rmbTextObject.SetActiveFast(true);
                        _offRmbText.text = buyable.IntegralSoftCurrencyCost.Value.FormattedString();
                        _rmbText.text = _weapon.SoftCurrencyCost.Value.FormattedString();
                    }
                    else
                    {
                        // With no discount the row is hidden; a discounted weapon shows it again.
                        _rmbTextObject.SetActiveFast(false);
                    }
                }
                else
                {
                    if (buyable.Discount > 0)
                    {
                        _rmbTextObject.SetActiveFast(true);
                        _offRmbText.text = _weapon.IntegralSoftCurrencyCostValueEvenIfLocked.Value.FormattedString();
                        _rmbText.text = _weapon.SoftCurrencyCostEvenIfLocked.Value.FormattedString();
                    }
                    else
                    {
                        _rmbTextObject.SetActiveFast(false);
                    }
                }
            }
            else
            {
                _rmbTextObject.SetActiveFast(false);
            }

            // The hard currency price is always shown for hard and soft-and-hard weapons, and the
            // second price text is shown only when there is a discount.
            if (_weapon.CurrencyType == WeaponDatas.WeaponData.WeaponCurrencyType.HardWeapon || _weapon.CurrencyType == WeaponDatas.WeaponData.WeaponCurrencyType.SoftHardWeapon)
            {
                _goldTextObject.SetActiveFast(true);

                _goldText.text = _weapon.HardCurrencyCost.ToString();

                if (buyable.Discount > 0)
                {
                    _offGoldText.gameObject.SetActiveFast(true);
                    _offGoldText.text = buyable.integralHardCurrencyCost.ToString();
                }
                else
                {
                    _offGoldText.gameObject.SetActiveFast(false);
                }
            }
            else
            {
                _goldTextObject.SetActiveFast(false);
            }
        }

        private void UpdateSpecialUI()
        {
            // Unity's object truth test makes this optional: a card with no special marker
            // assigned skips it.
            if (_specialObject)
            {
                _specialObject.SetActiveFast(_weapon.IsSpecial);
            }
        }
    }
}
