/*
 * Pairs a serialized item reference with a long amount, resolving the item from the user's
 * inventory by unique id when built from code.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemDataPack
{
    [SerializeField]
    private ItemData _item;

    [SerializeField]
    private long _amount;

    public ItemDataPack()
    {
    }

    public ItemDataPack(string uniqueId, long amount)
    {
        // The lookup happens at construction, so App.User.Inventory must already be reachable.
        _item = App.User.Inventory.FindUniqueId(uniqueId);
        _amount = amount;
    }

    public ItemData Item
    {
        get { return _item; }
    }

    public long Amount
    {
        get { return _amount; }
        set { _amount = value; }
    }

    public string AmountText
    {
        get { return TelneDor.Util.Utils.FormattedString(_amount); }
    }


    public bool Is(ItemData item)
    {
        // Compares by unique id, so different instances with the same id match.
        return item.UniqueId == _item.UniqueId;
    }
}
