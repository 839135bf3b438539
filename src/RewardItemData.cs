/*
 * Pairs an item id and an amount with the matching ItemData, which the id constructor looks up in
 * the current user's inventory.
 */
using UnityEngine;

public class RewardItemData {
    string _itemDataUnqiueID;
    int _amount;

    ItemData _itemData;

    public RewardItemData(string itemdataId, int amount) {
        _itemDataUnqiueID = itemdataId;
        _amount = amount;
        _itemData = App.User.Inventory.FindUniqueId(itemdataId);
    }

    public RewardItemData(ItemData itemData, int amount) {
        // A null item leaves the id null, the item null and the amount zero.
        if (itemData != null) {
            _itemData = itemData;
            _amount = amount;
            _itemDataUnqiueID = itemData.UniqueId;
        }
    }

    public string ItemDataId
    {
        get
        {
            return _itemDataUnqiueID;
        }
    }

    public int Amount
    {
        get
        {
            return _amount;
        }
    }

    public ItemData ItemData
    {
        get
        {
            return _itemData;
        }
    }
}
