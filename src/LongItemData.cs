/*
 * LongAmount caps the serialized amount at LongMaxQuantity, which subclasses may lower. It passes
 * each real change to OnLongAmountChanged with the old and new values, and Owend is true while the
 * amount is above zero.
 */
using UnityEngine;

/// <summary>
/// An item of the player's inventory: its amount starts at the asset's value and stays within
/// LongMaxQuantity.
/// </summary>
public class LongItemData : ScriptableObject
{
    [SerializeField, UniqueId]
    private string _uniqueId;

    [SerializeField]
    private string _title;

    [SerializeField]
    private string _description;

    [SerializeField]
    private long _amount;

    public string UniqueId
    {
        get { return _uniqueId; }
    }

    public string Title
    {
        get { return Localization.Get(_title); }
    }

    public string Description
    {
        get { return Localization.Get(_description); }
    }

    public long LongAmount
    {
        get { return _amount; }
        set
        {
            var origin = _amount;
            // Only the top is capped. For example, 150 with a maximum of 100 stores 100, and
            // negative values pass through unchanged.
            _amount = value > LongMaxQuantity ? LongMaxQuantity : value;
            if (_amount != origin)
            {
                OnLongAmountChanged(origin, _amount);
            }
        }
    }

    public virtual long LongMaxQuantity
    {
        get { return long.MaxValue; }
    }

    public bool Owend
    {
        get { return _amount > 0; }
    }

    protected virtual void OnLongAmountChanged(long origin, long newValue)
    {
    }
}
