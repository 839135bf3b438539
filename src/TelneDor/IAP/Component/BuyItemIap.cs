using System;
using Store;
using UnityEngine;

namespace TelneDor.IAP.Component
{
	/// <summary>
	/// Buys its item by IAP and tells the caller whether the purchase succeeded.
	/// </summary>
	public class BuyItemIap : MonoBehaviour
	{
		private IBuyable _item;
		private Action<bool> _result;
		private int _quantity;

		public void Set(IBuyable item, Action<bool> result, int quantity)
		{
			_item = item;
			_result = result;
			_quantity = quantity;
		}

		public void Buy()
		{
			App.Store.Buy(_item, result => _result(result > 0), Currency.Iap, _quantity, null);
		}
	}
}
