using TelneDor.Core;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The game's purchases, over the platform's billing.
/// </summary>
public class IAP : AutoCreateSingleton<IAP>, IStoreListener
{
	private IStoreController _controller;

	private void Awake()
	{
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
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
}
