/*
 * Items whose quantity cap comes from a serialized int field, defaulting to int.MaxValue.
 */
using UnityEngine;

public class GenericItemData : ItemData
{
    [SerializeField]
    private int _maxQuantity = int.MaxValue;

    public override long LongMaxQuantity
    {
        get { return _maxQuantity; }
    }
}
