using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace User
{
	/// <summary>
	/// The player's items, the assets under Resources/Items; each change of an item's amount is raised
	/// here too.
	/// </summary>
	public class Inventory : IEnumerable<ItemData>
	{
		private const string ItemsPath = "Items";

		private readonly ItemData[] _items;

		public event Action<ItemData, int, int> ItemAmountChanged;

		/// <summary>
		/// An item's part, with its old and new level.
		/// </summary>
		public event Action<ItemData, string, int, int> ItemUpgradeChanged;

		public Inventory()
		{
			_items = Resources.LoadAll<ItemData>(ItemsPath);
			foreach (var item in _items)
			{
				var changed = item;
				item.AmountChanged += (oldAmount, newAmount) => OnItemAmountChanged(changed, oldAmount, newAmount);
			}
		}

		public ItemData FindUniqueId(string uniqueId)
		{
			return _items.FirstOrDefault(i => i.UniqueId == uniqueId);
		}

		private void OnItemAmountChanged(ItemData item, int oldAmount, int newAmount)
		{
			if (ItemAmountChanged != null)
			{
				ItemAmountChanged(item, oldAmount, newAmount);
			}
		}

		internal void OnItemUpgradeChanged(ItemData item, string partName, int oldLevel, int newLevel)
		{
			if (ItemUpgradeChanged != null)
			{
				ItemUpgradeChanged(item, partName, oldLevel, newLevel);
			}
		}

		public IEnumerator<ItemData> GetEnumerator()
		{
			return ((IEnumerable<ItemData>)_items).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
