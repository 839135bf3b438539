/*
 * Defines the store's purchase contract and its result codes. A buyable item gives its price as
 * IAP products, soft currency or hard currency, plus an optional delivery time and a cost to skip
 * it. It applies a bought quantity through BuyApply, with CanBuyApply as the matching check. The
 * discountable variant adds a settable discount.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Store
{

	public interface IBuyable : INamed, IUnquelyIdentified {
		event System.Action BuyApplyChanged;
		ProductCatalogItem IapId { get; }
		IEnumerable<ProductCatalogItem> AllIapIds { get; }
		long? SoftCurrencyCost { get; }
		int? HardCurrencyCost { get; }
		bool IsSoftCurrencyPurchaseLocked { get; }
		TimeSpan DeliveryTime { get; }
		int? SkipDeliveryCost { get; }
		void BuyApply(int quantity);
		bool CanBuyApply(int quantity);

	}

	public interface IDiscountableBuyable : IBuyable {
		long? IntegralSoftCurrencyCost { get; }
		int? integralHardCurrencyCost { get; }
		float Discount { get; set; }
		float OverrideShownDiscount { get; }
	}

	/// <summary>
	/// Successes are positive and failures are negative, so the sign alone tells whether a purchase
	/// went through.
	/// </summary>
	public enum BuyResult {
		Succeeded = 1,
		SucceededDeliveryPending = 2,

		FailedIap = -1,
		FailedIapAlreadyOwned = -2,
		FailedNotEnoughCurrency = -3,
		FailedCurrencyNotAvailable = -4,
		FailedCantBuyApply = -5,
		FailedWaitingDelivery = -6,
		FailedIAPNotAvailable = -7
	}

	public enum Currency {
		Iap,
		Soft,
		Hard,
		Free
	}
}
