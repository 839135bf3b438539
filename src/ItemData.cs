/*
 * Adds an icon and int views of the inherited long amount and cap, and relays each long amount
 * change to AmountChanged listeners as int old and new values.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemData : LongItemData
{
    [SerializeField]
    private Sprite _icon;

    public event Action<int, int> AmountChanged;

    public Sprite Icon
    {
        get { return _icon; }
    }

    public virtual int Amount
    {
        get { return (int) LongAmount; }
        set { LongAmount = value; }
    }

    public int MaxQuantity
    {
        get { return (int) LongMaxQuantity; }
    }

    public virtual void OnAmountChanged(int oldAmount, int newAmount)
    {
        if (AmountChanged != null)
            AmountChanged(oldAmount, newAmount);
    }

    protected override void OnLongAmountChanged(long origin, long newValue)
    {
        // The base handler runs first, so int listeners are notified only after it.
        base.OnLongAmountChanged(origin, newValue);

        // Values outside int range are cast without a check.
        OnAmountChanged((int) origin, (int) newValue);
    }
}
