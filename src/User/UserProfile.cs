using System;
using TelneDor.Core;

namespace User
{
	/// <summary>
	/// The player: currencies and energy are the amounts of their items in the inventory, which is
	/// saved item by item.
	/// </summary>
	public class UserProfile : ISaveable
	{
		private enum SaveTag
		{
			Items,
			HasReceivedFacebookGems
		}

		private readonly Inventory _inventory = new Inventory();
		private readonly ItemData _softCurrency;
		private readonly ItemData _hardCurrency;
		private readonly ItemData _energy;

		public event Action<long, long> SoftCurrencyChanged;
		public event Action<int, int> HardCurrencyChanged;
		public event Action<int, int> EnergyChanged;

		public UserProfile()
		{
			_softCurrency = _inventory.FindUniqueId(RewardInfo.SOFTCURRENCYITEMID);
			_hardCurrency = _inventory.FindUniqueId(RewardInfo.HARDCURRENCYITEMID);
			_energy = _inventory.FindUniqueId(RewardInfo.ENERGYCURRENCYITEMID);
			_inventory.ItemAmountChanged += OnItemAmountChanged;
		}

		public Inventory Inventory
		{
			get { return _inventory; }
		}

		public long SoftCurrency
		{
			get { return _softCurrency.LongAmount; }
			set { _softCurrency.LongAmount = value; }
		}

		public int HardCurrency
		{
			get { return _hardCurrency.Amount; }
			set { _hardCurrency.Amount = value; }
		}

		public int Energy
		{
			get { return _energy.Amount; }
			set { _energy.Amount = value; }
		}

		public int MaxEnergy
		{
			get { return _energy.MaxQuantity; }
		}

		/// <summary>
		/// The one-time reward for logging in to Facebook has been given.
		/// </summary>
		public bool HasReceivedFacebookGems { get; set; }

		/// <summary>
		/// Adds the reward's currencies and energy; with save the game is written at once, so the
		/// reward is kept.
		/// </summary>
		public void ApplyReward(RewardsData.Info reward, bool save)
		{
			SoftCurrency += reward.SoftCurrency;
			HardCurrency += reward.HardCurrency;
			Energy += reward.Energy;
			if (save)
			{
				App.SaveGame();
			}
		}

		private void OnItemAmountChanged(ItemData item, int oldAmount, int newAmount)
		{
			if (item == _softCurrency && SoftCurrencyChanged != null)
			{
				SoftCurrencyChanged(oldAmount, newAmount);
			}
			else if (item == _hardCurrency && HardCurrencyChanged != null)
			{
				HardCurrencyChanged(oldAmount, newAmount);
			}
			else if (item == _energy && EnergyChanged != null)
			{
				EnergyChanged(oldAmount, newAmount);
			}
		}

		#region Implementation of ISaveable

		public SaveValue Save(SaveDocument document)
		{
			var items = new SaveObject();
			foreach (var item in _inventory)
			{
				items[item.UniqueId] = item.LongAmount;
			}
			return new SaveObject { [SaveTag.Items] = items, [SaveTag.HasReceivedFacebookGems] = HasReceivedFacebookGems };
		}

		public void Load(SaveValue saveValue, SaveDocument document)
		{
			var reader = saveValue as SaveObject;
			var items = reader != null ? reader[SaveTag.Items] as SaveObject : null;
			if (items == null)
				return;

			HasReceivedFacebookGems = reader[SaveTag.HasReceivedFacebookGems];

			foreach (var item in _inventory)
			{
				var amount = items[item.UniqueId];
				if (amount != null)
				{
					item.LongAmount = amount;
				}
			}
		}

		#endregion
	}
}
