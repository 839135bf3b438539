using System;
using Store;
using TelneDor.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus.Buy
{
	/// <summary>
	/// Buys its item: shows the cost in each currency that the caller allows and the item is sold
	/// for, with a buy command per currency and one by IAP. A buy short of the currency opens the
	/// not-enough-currency popup, which buys again once the balance arrives.
	/// </summary>
	public class UIBuyPanel : MonoBehaviour
	{
		[Flags]
		public enum Options
		{
			None = 0,
			Soft = 1,
			Hard = 2,
			Instant = 4,
			All = Soft | Hard | Instant
		}

		[SerializeField]
		private GameObject _softCurrencyObject;
		[SerializeField]
		private Text _softCurrencyCostLabel;
		[SerializeField]
		private GameObject _hardCurrencyObject;
		[SerializeField]
		private Text _hardCurrencyCostLabel;
		[SerializeField]
		private UIBuyNotEnoughCurrency _notEnoughCurrency;
		[SerializeField]
		private Text _titleLabel;
		[SerializeField]
		private Text _upgradeLevelLabel;

		private IBuyable _item;
		private Action<bool> _result;
		private int _quantity = 1;
		private Options _options = Options.All;
		private int _upgradeLevelNum;

		public event Action Updated;

		/// <summary>
		/// The same item again is left as it is, so a redraw on Updated that sets it ends there.
		/// </summary>
		public IBuyable Item
		{
			get { return _item; }
			set
			{
				if (_item == value)
					return;

				_item = value;
				UpdateUI();
			}
		}

		/// <summary>
		/// A title shown over the costs, such as a warning about the item.
		/// </summary>
		public string OverrideTitle
		{
			get { return _titleLabel ? _titleLabel.text : null; }
			set
			{
				if (_titleLabel)
					_titleLabel.text = value;
			}
		}

		/// <summary>
		/// The level that buying the item upgrades to.
		/// </summary>
		public int UpgradeLevelNum
		{
			get { return _upgradeLevelNum; }
			set
			{
				_upgradeLevelNum = value;
				if (_upgradeLevelLabel)
					_upgradeLevelLabel.text = value.ToString();
			}
		}

		/// <summary>
		/// The options of the caller that the item can be bought with now.
		/// </summary>
		public Options AllowedOptions
		{
			get
			{
				var allowed = Options.None;
				if (_item != null && _item.CanBuyApply(_quantity))
				{
					if (_item.SoftCurrencyCost.HasValue && !_item.IsSoftCurrencyPurchaseLocked)
						allowed |= Options.Soft;
					if (_item.HardCurrencyCost.HasValue)
						allowed |= Options.Hard;
				}
				return allowed & _options;
			}
		}

		/// <summary>
		/// result is called with whether a buy with a currency succeeded.
		/// </summary>
		public void Set(IBuyable item, Action<bool> result, int quantity, Options options)
		{
			_result = result;
			_quantity = quantity;
			_options = options;
			_item = item;
			UpdateUI();
		}

		public void BuySoft()
		{
			Buy(Currency.Soft);
		}

		public void BuyHard()
		{
			Buy(Currency.Hard);
		}

		public void BuyIAP(Action<BuyResult> callback)
		{
			App.Store.Buy(_item, result =>
			{
				UpdateUI();
				callback(result);
			}, Currency.Iap, _quantity, null);
		}

		/// <summary>
		/// A confirmation under the panel asks first; without one the item is bought at once.
		/// </summary>
		private void Buy(Currency currency)
		{
			var confirmation = GetComponentInChildren<UIBuyConfirmation>(true);
			if (confirmation)
			{
				confirmation.Show(_item, _quantity, currency == Currency.Soft ? Options.Soft : Options.Hard, confirmed =>
				{
					if (confirmed)
						Purchase(currency);
				});
				return;
			}
			Purchase(currency);
		}

		private void Purchase(Currency currency)
		{
			App.Store.Buy(_item, result =>
			{
				UpdateUI();
				if (_result != null)
				{
					_result(result > 0);
				}
				if (result == BuyResult.FailedNotEnoughCurrency && _notEnoughCurrency)
				{
					long cost = currency == Currency.Soft ? _item.SoftCurrencyCost.Value : _item.HardCurrencyCost.Value;
					_notEnoughCurrency.Show(currency, cost * _quantity, () => Purchase(currency));
				}
			}, currency, _quantity, null);
		}

		private void UpdateUI()
		{
			var allowed = AllowedOptions;
			_softCurrencyObject.SetActiveFast((allowed & Options.Soft) != Options.None);
			_hardCurrencyObject.SetActiveFast((allowed & Options.Hard) != Options.None);
			if (_item != null)
			{
				_softCurrencyCostLabel.text = (_item.SoftCurrencyCost.GetValueOrDefault() * _quantity).FormattedString();
				_hardCurrencyCostLabel.text = ((long)_item.HardCurrencyCost.GetValueOrDefault() * _quantity).FormattedString();
			}
			if (Updated != null)
			{
				Updated();
			}
		}
	}
}
