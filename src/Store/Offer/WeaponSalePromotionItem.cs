/*
 * Holds a sale entry: an inventory item id with a 0–100 discount, which resolves the item from the
 * user's inventory on demand.
 */
using System;
using TelneDor.Attribute;
using UnityEngine;
using WeaponDatas;

namespace Store.Offer
{
    [Serializable]
    public class WeaponSalePromotionItem
    {
        [ItemDataPicker]
        public string ItemId;

        [Range(0, 100)]
        public int Discount;

        private ItemData _itemData;

        public ItemData ItemData
        {
            get
            {
                // A null lookup result is not cached, so each later read searches the inventory
                // again.
                if (_itemData == null)
                {
                    _itemData = App.User.Inventory.FindUniqueId(ItemId);
                }

                return _itemData;
            }
        }

        public WeaponData WeaponData
        {
            get
            {
                if (ItemData == null)
                    return null;
                return ItemData as WeaponData;
            }
        }
    }
}
