using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Store
{
	/// <summary>
	/// A pack of items that the store sells for the costs of its asset (a cost of 0 is not sold for
	/// that currency) or by its IAP id; the store's packs are the assets under Resources/Store.
	/// </summary>
	public class StoreItemPackData : ScriptableObject, IBuyable
	{
		public const string ResourcesPath = "Store";

		[SerializeField, UniqueId]
		private string _uniqueId;

		[SerializeField]
		private string _title;

		[SerializeField]
		private ProductCatalogItem _iapId;

		[SerializeField]
		private long _softCurrencyCost;

		[SerializeField]
		private int _hardCurrencyCost;

		[SerializeField]
		private ItemDataPack[] _items = new ItemDataPack[0];

		public event Action BuyApplyChanged;

		public string UniqueId
		{
			get { return _uniqueId; }
		}

		public string Title
		{
			get { return Localization.Get(_title); }
		}

		public ProductCatalogItem IapId
		{
			get { return _iapId; }
		}

		public IEnumerable<ProductCatalogItem> AllIapIds
		{
			get { return new[] { _iapId }; }
		}

		public long? SoftCurrencyCost
		{
			get { return _softCurrencyCost > 0 ? _softCurrencyCost : (long?)null; }
		}

		public int? HardCurrencyCost
		{
			get { return _hardCurrencyCost > 0 ? _hardCurrencyCost : (int?)null; }
		}

		public bool IsSoftCurrencyPurchaseLocked
		{
			get { return false; }
		}

		public TimeSpan DeliveryTime
		{
			get { return TimeSpan.Zero; }
		}

		public int? SkipDeliveryCost
		{
			get { return null; }
		}

		public ItemDataPack[] Items
		{
			get { return _items; }
		}

		public ItemDataPack GetFirstItemOfType<T>() where T : ItemData
		{
			return _items.FirstOrDefault(i => i.Item is T);
		}

		public virtual bool CanBuyApply(int quantity)
		{
			return true;
		}

		public virtual void BuyApply(int quantity)
		{
			foreach (var pack in _items)
			{
				pack.Item.LongAmount += pack.Amount * quantity;
			}
		}
	}
}
