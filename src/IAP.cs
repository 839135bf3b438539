using System;
using Store;
using TelneDor.Core;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The game's purchases, over the platform's billing: it sells the IAP ids of the store's packs,
/// one purchase at a time.
/// </summary>
public class IAP : AutoCreateSingleton<IAP>, IStoreListener
{
	private IStoreController _controller;
	private Action<BuyResult> _purchase;

	private void Awake()
	{
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (var pack in Resources.LoadAll<StoreItemPackData>(StoreItemPackData.ResourcesPath))
		{
			foreach (var product in pack.AllIapIds)
			{
				builder.AddProduct(product.id, product.type);
			}
		}
		UnityPurchasing.Initialize(this, builder);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		_controller = controller;
		Debug.Log("IAP: initialized");
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.LogWarning("IAP: initialization failed: " + error);
	}

	/// <summary>
	/// Calls back Succeeded once the product is paid, FailedIAPNotAvailable when the billing doesn't
	/// sell it, else FailedIap.
	/// </summary>
	public void Buy(string productId, Action<BuyResult> callback)
	{
		_purchase = callback;
		Debug.Log("IAP: buying " + productId);
		_controller.InitiatePurchase(productId);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Complete(BuyResult.Succeeded);
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		Debug.Log("IAP: purchase failed: " + reason);
		Complete(reason == PurchaseFailureReason.ProductUnavailable ? BuyResult.FailedIAPNotAvailable : BuyResult.FailedIap);
	}

	private void Complete(BuyResult result)
	{
		var purchase = _purchase;
		_purchase = null;
		if (purchase != null)
		{
			purchase(result);
		}
	}
}
