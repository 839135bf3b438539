/*
 * Buy first asks the item whether it can be applied, then settles any pending order for it, and
 * only then charges soft or hard currency or hands the purchase to IAP. A successful charge goes
 * to Bought, which applies the item at once or, when it has a delivery time, queues an Order and
 * raises OrderUpdated with false. Deliver later applies a ready order and raises OrderUpdated with
 * true. Bought and Deliver both save the game. Pending orders are saved and loaded keyed by item
 * id.
 */
using System;
using System.Collections.Generic;
using TelneDor.Core;

namespace Store
{
	/// <summary>
	/// Buys items with the player's currencies or by IAP. An item with a delivery time is ordered and
	/// comes with its order; the pending orders are kept in the save.
	/// </summary>
	public class Store : ISaveable
	{
		private enum SaveTag
		{
			Orders,
			Quantity,
			ReadyTime
		}

		private readonly List<Order> _pendingOrders = new List<Order>();

		public event Action<IBuyable, int, Currency> ItemBought;
		public event Action<Order, bool> OrderUpdated;

		public IEnumerable<Order> PendingOrders
		{
			get { return _pendingOrders; }
		}

		public Order GetPendingOrderForItem(IBuyable item)
		{
			// Load creates orders without their Item, so this lookup attaches it. That is what
			// lets Deliver call BuyApply on an order read from the save.
			var order = _pendingOrders.Find(o => o.ItemId == item.UniqueId);
			if (order != null)
			{
				order.Item = item;
			}
			return order;
		}

		/// <summary>
		/// Pays quantity times the item's cost in the currency, or buys it by IAP, then applies it or
		/// orders it. An item whose order is pending fails until the order is ready; then buying it
		/// delivers the order.
		/// </summary>
		public void Buy(IBuyable item, Action<BuyResult> callback, Currency currency, int quantity, Dictionary<string, object> parameters = null)
		{
			if (!item.CanBuyApply(quantity))
			{
				callback(BuyResult.FailedCantBuyApply);
				return;
			}

			var order = GetPendingOrderForItem(item);
			if (order != null)
			{
				// A pending order stops a new purchase. If the order is ready, the call delivers
				// it and charges nothing.
				callback(order.IsReady ? Deliver(order) : BuyResult.FailedWaitingDelivery);
				return;
			}

			switch (currency)
			{
				case Currency.Soft:
					if (!item.SoftCurrencyCost.HasValue || item.IsSoftCurrencyPurchaseLocked)
					{
						callback(BuyResult.FailedCurrencyNotAvailable);
						return;
					}
					// The cost is multiplied by the quantity. For example, a cost of 250 with a
					// quantity of 4 takes 1000 from SoftCurrency.
					long softCost = item.SoftCurrencyCost.Value * quantity;
					if (App.User.SoftCurrency < softCost)
					{
						callback(BuyResult.FailedNotEnoughCurrency);
						return;
					}
					App.User.SoftCurrency -= softCost;
					break;
				case Currency.Hard:
					if (!item.HardCurrencyCost.HasValue)
					{
						callback(BuyResult.FailedCurrencyNotAvailable);
						return;
					}
					int hardCost = item.HardCurrencyCost.Value * quantity;
					if (App.User.HardCurrency < hardCost)
					{
						callback(BuyResult.FailedNotEnoughCurrency);
						return;
					}
					App.User.HardCurrency -= hardCost;
					break;
				case Currency.Iap:
					// Nothing is charged here. The callback runs when IAP answers, and any result
					// other than Succeeded is passed on unchanged.
					IAP.Instance.Buy(item.IapId.id, result => callback(result == BuyResult.Succeeded ? Bought(item, quantity, currency) : result));
					return;
				default:
					callback(BuyResult.FailedCurrencyNotAvailable);
					return;
			}
			callback(Bought(item, quantity, currency));
		}

		private BuyResult Bought(IBuyable item, int quantity, Currency currency)
		{
			var result = BuyResult.Succeeded;
			// A delivery time of 2 hours sets ReadyTime to now plus 2 hours and returns
			// SucceededDeliveryPending. A zero delivery time applies the item immediately.
			if (item.DeliveryTime > TimeSpan.Zero)
			{
				var order = new Order(item.UniqueId, quantity, AppDateTime.UtcNow + item.DeliveryTime) { Item = item };
				_pendingOrders.Add(order);
				if (OrderUpdated != null)
				{
					OrderUpdated(order, false);
				}
				result = BuyResult.SucceededDeliveryPending;
			}
			else
			{
				item.BuyApply(quantity);
			}

			if (ItemBought != null)
			{
				ItemBought(item, quantity, currency);
			}
			App.SaveGame();
			return result;
		}

		private BuyResult Deliver(Order order)
		{
			order.Item.BuyApply(order.Quantity);
			_pendingOrders.Remove(order);
			if (OrderUpdated != null)
			{
				OrderUpdated(order, true);
			}
			App.SaveGame();
			return BuyResult.Succeeded;
		}

		#region Implementation of ISaveable

		public SaveValue Save(SaveDocument document)
		{
			var orders = new SaveObject();
			foreach (var order in _pendingOrders)
			{
				orders[order.ItemId] = new SaveObject { [SaveTag.Quantity] = order.Quantity, [SaveTag.ReadyTime] = order.ReadyTime };
			}
			return new SaveObject { [SaveTag.Orders] = orders };
		}

		public void Load(SaveValue saveValue, SaveDocument document)
		{
			var reader = saveValue as SaveObject;
			var orders = reader != null ? reader[SaveTag.Orders] as SaveObject : null;
			// A missing or unreadable save keeps the current orders. Otherwise the loaded orders
			// replace the whole list.
			if (orders == null)
				return;

			_pendingOrders.Clear();
			foreach (var itemId in orders.Tags)
			{
				var order = (SaveObject)orders[itemId];
				_pendingOrders.Add(new Order(itemId, order[SaveTag.Quantity], order[SaveTag.ReadyTime]));
			}
		}

		#endregion
	}
}
