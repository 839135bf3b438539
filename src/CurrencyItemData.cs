/*
 * Currency items report a fixed long quantity cap of 99999999.
 */
using System;
using UnityEngine;

[Serializable]
public class CurrencyItemData : ItemData
{
    public static readonly long MaxAmount = 99999999;

    public override long LongMaxQuantity
    {
        get { return MaxAmount; }
    }
}
