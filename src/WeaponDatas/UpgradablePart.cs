using System;
using System.Collections.Generic;
using System.Linq;
using Store;
using TelneDor.Util;
using UnityEngine;
using UnityEngine.Purchasing;

namespace WeaponDatas
{
	/// <summary>
	/// A part of a weapon that the store sells level by level: each level has its costs, its delivery
	/// time and the parameters it adds; the levels bought are saved with the player.
	/// </summary>
	[Serializable]
	public class UpgradablePart : IBuyable
	{
		[Serializable]
		public class UpgradeLevel
		{
			[SerializeField]
			private Params _params = new Params();
			[SerializeField]
			private long _softCurrencyCost;
			[SerializeField]
			private int _hardCurrencyCost;
			[SerializeField]
			private Utils.TimeSpanWrapper _deliveryTime = new Utils.TimeSpanWrapper();

			public Params Params
			{
				get { return _params; }
			}

			public long SoftCurrencyCost
			{
				get { return _softCurrencyCost; }
			}

			public int HardCurrencyCost
			{
				get { return _hardCurrencyCost; }
			}

			public TimeSpan DeliveryTime
			{
				get { return _deliveryTime; }
			}
		}

		[SerializeField]
		private string _partName;
		[SerializeField]
		private List<UpgradeLevel> _levels = new List<UpgradeLevel>();

		public event Action BuyApplyChanged;

		public string PartName
		{
			get { return _partName; }
		}

		public string Title
		{
			get { return Localization.Get(_partName); }
		}

		public WeaponData WeaponData { get; internal set; }

		public string UniqueId
		{
			get { return WeaponData.UniqueId + "/" + _partName; }
		}

		/// <summary>
		/// The levels bought, from 0.
		/// </summary>
		public int Level { get; internal set; }

		public int MaxLevel
		{
			get { return _levels.Count; }
		}

		private UpgradeLevel Next
		{
			get { return Level < _levels.Count ? _levels[Level] : null; }
		}

		public ProductCatalogItem IapId
		{
			get { return null; }
		}

		public IEnumerable<ProductCatalogItem> AllIapIds
		{
			get { return new ProductCatalogItem[0]; }
		}

		public long? SoftCurrencyCost
		{
			get { return Next != null && Next.SoftCurrencyCost > 0 ? Next.SoftCurrencyCost : (long?)null; }
		}

		public int? HardCurrencyCost
		{
			get { return Next != null && Next.HardCurrencyCost > 0 ? Next.HardCurrencyCost : (int?)null; }
		}

		public bool IsSoftCurrencyPurchaseLocked
		{
			get { return false; }
		}

		public TimeSpan DeliveryTime
		{
			get { return Next != null ? Next.DeliveryTime : TimeSpan.Zero; }
		}

		public int? SkipDeliveryCost
		{
			get { return null; }
		}

		public bool CanBuyApply(int quantity)
		{
			return Level + quantity <= _levels.Count;
		}

		/// <summary>
		/// Raises the part's level by quantity and tells the inventory.
		/// </summary>
		public void BuyApply(int quantity)
		{
			if (DeliveryTime > TimeSpan.Zero)
			{
				App.User.HasBoughtAnyUpgradeWithDeliveryTime = true;
			}
			int oldLevel = Level;
			Level += quantity;
			App.User.Inventory.OnItemUpgradeChanged(WeaponData, _partName, oldLevel, Level);
			if (BuyApplyChanged != null)
			{
				BuyApplyChanged();
			}
		}

		/// <summary>
		/// The parameters with this part's first levels added.
		/// </summary>
		internal Params AddLevels(Params weaponParams, int levels)
		{
			return _levels.Take(levels).Aggregate(weaponParams, (p, level) => p.Add(level.Params));
		}
	}
}
