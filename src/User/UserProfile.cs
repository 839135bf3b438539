using System;
using System.Linq;
using TelneDor.Core;
using WeaponDatas;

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
			Regions,
			SelectedWeapon,
			TotalPlayingTime,
			CreationDateTime,
			HasReceivedFacebookGems,
			Upgrades,
			SelectedBulletSkin,
			HasBoughtAnyUpgradeWithDeliveryTime
		}

		private readonly Inventory _inventory = new Inventory();
		private readonly Regions _regions = new Regions();
		private readonly ItemData _softCurrency;
		private readonly ItemData _hardCurrency;
		private readonly ItemData _energy;
		private WeaponData _selectedWeapon;

		public event Action<long, long> SoftCurrencyChanged;
		public event Action<int, int> HardCurrencyChanged;
		public event Action<int, int> EnergyChanged;
		public event Action<WeaponData, WeaponData> SelectedWeaponChanged;

		public UserProfile()
		{
			_softCurrency = _inventory.FindUniqueId(RewardInfo.SOFTCURRENCYITEMID);
			_hardCurrency = _inventory.FindUniqueId(RewardInfo.HARDCURRENCYITEMID);
			_energy = _inventory.FindUniqueId(RewardInfo.ENERGYCURRENCYITEMID);
			_inventory.ItemAmountChanged += OnItemAmountChanged;
			CreationDateTime = AppDateTime.UtcNow;
		}

		public Inventory Inventory
		{
			get { return _inventory; }
		}

		public Regions Regions
		{
			get { return _regions; }
		}

		/// <summary>
		/// Raises SelectedWeaponChanged with the old weapon, then the new one.
		/// </summary>
		public WeaponData SelectedWeapon
		{
			get { return _selectedWeapon; }
			set
			{
				if (_selectedWeapon == value)
					return;

				var old = _selectedWeapon;
				_selectedWeapon = value;
				if (SelectedWeaponChanged != null)
				{
					SelectedWeaponChanged(old, value);
				}
			}
		}

		public BulletSkinData SelectedBulletSkin { get; set; }

		/// <summary>
		/// The tier of the highest unlocked region: its number from 1.
		/// </summary>
		public int CurrentProgressTier
		{
			get { return _regions.Top.Number + 1; }
		}

		/// <summary>
		/// The selected level is a special mission, which the weapon must meet the requirements of;
		/// other levels only recommend them.
		/// </summary>
		public bool IsUpgradeRequired
		{
			get { return _regions.SelectedLevel != null && _regions.SelectedLevel.LevelType == LevelData.Type.Special; }
		}

		public bool HasBoughtAnyUpgradeWithDeliveryTime { get; set; }

		/// <summary>
		/// The first weapon that the player owns.
		/// </summary>
		public WeaponData FirstWeapon
		{
			get { return _inventory.OfType<WeaponData>().Owned().FirstOrDefault(); }
		}

		/// <summary>
		/// The time the game has run, counted by App.
		/// </summary>
		public TimeSpan TotalPlayingTime { get; internal set; }

		public DateTime CreationDateTime { get; private set; }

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
			var upgrades = new SaveObject();
			foreach (var weapon in _inventory.OfType<WeaponData>())
			{
				var parts = new SaveObject();
				foreach (var part in weapon.UpgradableParts)
				{
					parts[part.PartName] = part.Level;
				}
				upgrades[weapon.UniqueId] = parts;
			}
			return new SaveObject
			{
				[SaveTag.Items] = items,
				[SaveTag.Regions] = _regions.Save(document),
				[SaveTag.SelectedWeapon] = SelectedWeapon != null ? new SaveString(SelectedWeapon.UniqueId) : null,
				[SaveTag.TotalPlayingTime] = TotalPlayingTime.Ticks,
				[SaveTag.CreationDateTime] = CreationDateTime,
				[SaveTag.HasReceivedFacebookGems] = HasReceivedFacebookGems,
				[SaveTag.Upgrades] = upgrades,
				[SaveTag.SelectedBulletSkin] = SelectedBulletSkin != null ? new SaveString(SelectedBulletSkin.UniqueId) : null,
				[SaveTag.HasBoughtAnyUpgradeWithDeliveryTime] = HasBoughtAnyUpgradeWithDeliveryTime
			};
		}

		public void Load(SaveValue saveValue, SaveDocument document)
		{
			var reader = saveValue as SaveObject;
			if (reader == null)
				return;

			_regions.Load(reader[SaveTag.Regions], document);
			SelectedWeapon = _inventory.FindUniqueId(reader[SaveTag.SelectedWeapon]) as WeaponData;
			TotalPlayingTime = new TimeSpan((long)reader[SaveTag.TotalPlayingTime]);
			if (reader.Has(SaveTag.CreationDateTime))
			{
				CreationDateTime = reader[SaveTag.CreationDateTime];
			}
			HasReceivedFacebookGems = reader[SaveTag.HasReceivedFacebookGems];
			SelectedBulletSkin = _inventory.FindUniqueId(reader[SaveTag.SelectedBulletSkin]) as BulletSkinData;
			HasBoughtAnyUpgradeWithDeliveryTime = reader[SaveTag.HasBoughtAnyUpgradeWithDeliveryTime];
			var upgrades = reader[SaveTag.Upgrades] as SaveObject;
			foreach (var weapon in _inventory.OfType<WeaponData>())
			{
				var parts = upgrades != null ? upgrades[weapon.UniqueId] as SaveObject : null;
				foreach (var part in weapon.UpgradableParts)
				{
					part.Level = parts != null ? (int)parts[part.PartName] : 0;
				}
			}
			var items = reader[SaveTag.Items] as SaveObject;
			if (items == null)
				return;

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
