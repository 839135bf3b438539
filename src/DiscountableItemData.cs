/*
 * Turns the serialized costs into the prices the store shows. A cost of zero or less gives null,
 * and the rest pass through LessDiscount, which reads Discount, so every price returns to the full
 * cost once DiscountExpireDate has passed. A buy adds the quantity to LongAmount and raises
 * BuyApplyChanged, and the IAP, delivery and skip members report none.
 */
using System;
using System.Collections.Generic;
using Store;
using TelneDor.Core;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// An item that the store sells once for its costs (a cost of 0 is not sold for that currency) less
/// its discount, which holds until its expiry date.
/// </summary>
public class DiscountableItemData : ItemData, IDiscountableBuyable
{
    [SerializeField]
    private long _softCurrencyCost;

    [SerializeField]
    private int _hardCurrencyCost;

    [SerializeField]
    private float _overrideShownDiscount;

    private float _discount;

    public event Action BuyApplyChanged;

    public DateTime DiscountExpireDate { get; set; }

    public float Discount
    {
        // Past the expiry date this reads 0, but the stored discount is kept, so a later expiry
        // date brings it back.
        get { return AppDateTime.UtcNow < DiscountExpireDate ? _discount : 0; }
        set { _discount = value; }
    }

    public float OverrideShownDiscount
    {
        get { return _overrideShownDiscount; }
    }

    public virtual long? IntegralSoftCurrencyCost
    {
        get { return _softCurrencyCost > 0 ? _softCurrencyCost : (long?)null; }
    }

    public int? integralHardCurrencyCost
    {
        get { return _hardCurrencyCost > 0 ? _hardCurrencyCost : (int?)null; }
    }

    public long? SoftCurrencyCost
    {
        get { return LessDiscount(IntegralSoftCurrencyCost); }
    }

    public int? HardCurrencyCost
    {
        get { return (int?)LessDiscount(integralHardCurrencyCost); }
    }

    public virtual bool IsSoftCurrencyPurchaseLocked
    {
        get { return false; }
    }

    public ProductCatalogItem IapId
    {
        get { return null; }
    }

    public IEnumerable<ProductCatalogItem> AllIapIds
    {
        get { return new ProductCatalogItem[0]; }
    }

    public TimeSpan DeliveryTime
    {
        get { return TimeSpan.Zero; }
    }

    public int? SkipDeliveryCost
    {
        get { return null; }
    }

    /// <summary>
    /// The quantity is ignored: a buy is allowed only while nothing is owned.
    /// </summary>
    public bool CanBuyApply(int quantity)
    {
        return !Owend;
    }

    public void BuyApply(int quantity)
    {
        LongAmount += quantity;
        if (BuyApplyChanged != null)
        {
            BuyApplyChanged();
        }
    }

    protected long? LessDiscount(long? cost)
    {
        // For example, 150 at a discount of 0.25 gives 112.5, which Math.Round makes 112 by
        // rounding to even; a null cost stays null.
        return cost.HasValue ? (long)Math.Round(cost.Value * (1 - Discount)) : (long?)null;
    }
}
