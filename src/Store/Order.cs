using System;
using TelneDor.Core;

namespace Store
{
	/// <summary>
	/// An item bought with a delivery time: ready once its time has passed, delivered when the player
	/// buys it again. An order read from the save knows its item by id until the item is asked for.
	/// </summary>
	public class Order
	{
		public Order(string itemId, int quantity, DateTime readyTime)
		{
			ItemId = itemId;
			Quantity = quantity;
			ReadyTime = readyTime;
		}

		public IBuyable Item { get; internal set; }

		public string ItemId { get; private set; }

		public int Quantity { get; private set; }

		public DateTime ReadyTime { get; private set; }

		public bool IsReady
		{
			get { return AppDateTime.UtcNow >= ReadyTime; }
		}
	}
}
