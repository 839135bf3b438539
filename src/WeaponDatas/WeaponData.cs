using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WeaponDatas
{
	/// <summary>
	/// A weapon, an item of the player's inventory, of a category and a tier (the region's number from
	/// 1 where it can be used); its parts are upgraded level by level, each adding to its parameters.
	/// </summary>
	public class WeaponData : DiscountableItemData
	{
		public enum WeaponCurrencyType
		{
			SoftWeapon,
			HardWeapon,
			SoftHardWeapon
		}

		/// <summary>
		/// The levels bought of each part, by part name.
		/// </summary>
		public class PartUpgrades
		{
			private readonly WeaponData _weapon;

			public PartUpgrades(WeaponData weapon)
			{
				_weapon = weapon;
			}

			public int this[string partName]
			{
				get { return Part(partName).Level; }
			}

			public bool CanUpgrade(string partName)
			{
				var part = Part(partName);
				return part.Level < part.MaxLevel;
			}

			private UpgradablePart Part(string partName)
			{
				var part = _weapon.GetPartUpgrade(partName);
				if (part == null)
					throw new WeaponDataException(_weapon.name + " has no part " + partName);
				return part;
			}
		}

		[SerializeField]
		private Category _category;
		[SerializeField]
		private bool _isSpecial;
		[SerializeField]
		private int _tier = 1;
		[SerializeField]
		private int _maxTier = 1;
		[SerializeField]
		private Params _params = new Params();
		[SerializeField]
		private List<UpgradablePart> _upgradableParts = new List<UpgradablePart>();
		[SerializeField]
		private GameObject _prefabStore;
		[SerializeField]
		private List<GameObject> _additionalPrefabStore = new List<GameObject>();

		private PartUpgrades _upgrades;

		private void OnEnable()
		{
			foreach (var part in _upgradableParts)
			{
				part.WeaponData = this;
			}
			_upgrades = new PartUpgrades(this);
		}

		/// <summary>
		/// The weapon's asset name, as analytics and bundles know it.
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		public Category WeaponCatagory
		{
			get { return _category; }
		}

		public string WeaponCategoryText
		{
			get { return Localization.Get("WeaponCategory" + _category); }
		}

		public bool IsSpecial
		{
			get { return _isSpecial; }
		}

		public int Tier
		{
			get { return _tier; }
		}

		public int MinTier
		{
			get { return _tier; }
		}

		public int MaxTier
		{
			get { return _maxTier; }
		}

		/// <summary>
		/// The player has reached the weapon's tier.
		/// </summary>
		public bool IsTierUsabe
		{
			get { return _tier <= App.User.CurrentProgressTier; }
		}

		public WeaponCurrencyType CurrencyType
		{
			get
			{
				if (!integralHardCurrencyCost.HasValue)
					return WeaponCurrencyType.SoftWeapon;
				return IntegralSoftCurrencyCostValueEvenIfLocked.HasValue ? WeaponCurrencyType.SoftHardWeapon : WeaponCurrencyType.HardWeapon;
			}
		}

		/// <summary>
		/// While tiers block buying, a weapon above the player's tier is sold for hard currency only.
		/// </summary>
		public override bool IsSoftCurrencyPurchaseLocked
		{
			get { return App.BlockBuyWeaponTiers && !IsTierUsabe; }
		}

		public override long? IntegralSoftCurrencyCost
		{
			get { return IsSoftCurrencyPurchaseLocked ? null : base.IntegralSoftCurrencyCost; }
		}

		public long? IntegralSoftCurrencyCostValueEvenIfLocked
		{
			get { return base.IntegralSoftCurrencyCost; }
		}

		public long? SoftCurrencyCostEvenIfLocked
		{
			get { return LessDiscount(base.IntegralSoftCurrencyCost); }
		}

		public PartUpgrades Upgrades
		{
			get { return _upgrades; }
		}

		public IEnumerable<UpgradablePart> UpgradableParts
		{
			get { return _upgradableParts; }
		}

		/// <summary>
		/// The weapon's parameters with the levels bought.
		/// </summary>
		public IParams UpgradeParams
		{
			get { return _upgradableParts.Aggregate(_params.Clone(), (p, part) => part.AddLevels(p, part.Level)); }
		}

		/// <summary>
		/// The weapon's parameters with every part at its last level.
		/// </summary>
		public IParams MaxParams
		{
			get { return _upgradableParts.Aggregate(_params.Clone(), (p, part) => part.AddLevels(p, part.MaxLevel)); }
		}

		/// <summary>
		/// The share of all the parts' levels that is bought.
		/// </summary>
		public float UpdateToAllPercent
		{
			get
			{
				int max = _upgradableParts.Sum(p => p.MaxLevel);
				return max > 0 ? _upgradableParts.Sum(p => p.Level) / (float)max : 1f;
			}
		}

		public GameObject PrefabStore
		{
			get { return _prefabStore; }
		}

		public IEnumerable<GameObject> AdditionalPrefabStore
		{
			get { return _additionalPrefabStore; }
		}

		/// <summary>
		/// The weapon's models come with the game, not in bundles: it is ready once it has its store model.
		/// </summary>
		public bool IsReady
		{
			get { return _prefabStore != null; }
		}

		public void Request()
		{
			if (!IsReady)
			{
				Debug.Log("WeaponData: " + name + " has no store model to load");
			}
		}

		public UpgradablePart GetPartUpgrade(string partName)
		{
			return _upgradableParts.FirstOrDefault(p => p.PartName == partName);
		}

		/// <summary>
		/// The weapon's parameters with the part's next levels, up to its last.
		/// </summary>
		public IParams GetUpgradeParamsForPart(string partName, int levels = 1)
		{
			return _upgradableParts.Aggregate(_params.Clone(), (p, part) => part.AddLevels(p, part.PartName == partName ? part.Level + levels : part.Level));
		}

		/// <summary>
		/// The part whose next level brings up the most of the values that the weapon lacks for target;
		/// none when no next level brings up one.
		/// </summary>
		public UpgradablePart GetBestPartUpgrade(IParams target)
		{
			if (target == null)
				return null;

			var current = UpgradeParams;
			UpgradablePart best = null;
			int bestCount = 0;
			foreach (var part in _upgradableParts.Where(p => p.Level < p.MaxLevel))
			{
				int count = current.DifferenceTo(GetUpgradeParamsForPart(part.PartName)).DifferenceParam()
					.Count(v => !ParamIsEnough(v, (IComparable)current.GetParamValue(v), (IComparable)target.GetParamValue(v)));
				if (count > bestCount)
				{
					best = part;
					bestCount = count;
				}
			}
			return best;
		}

		/// <summary>
		/// The last special mission whose requirements the fully upgraded weapon meets.
		/// </summary>
		public LevelData LastUsableSpecOps()
		{
			var max = MaxParams;
			return App.User.Regions.SelectMany(r => r.SpecialLevels).LastOrDefault(l => max.IsBetterThan(l.WeaponRequirements));
		}

		/// <summary>
		/// Reload time and spread are better the lower they are.
		/// </summary>
		public static bool ParamLessIsBetter(Param param)
		{
			return param == Param.ReloadTime || param == Param.Spread;
		}

		/// <summary>
		/// A value is enough when it reaches the recommended one, from below or, for a parameter that
		/// is better lower, from above; a recommendation of no value is always met.
		/// </summary>
		public static bool ParamIsEnough(Param param, IComparable current, IComparable recommended)
		{
			if (recommended == null || recommended.Equals(Activator.CreateInstance(recommended.GetType())))
				return true;

			int compare = current.CompareTo(recommended);
			return ParamLessIsBetter(param) ? compare <= 0 : compare >= 0;
		}
	}
}
