using System;
using TelneDor.Core;
using UnityEngine;

namespace Store.PiggyBank
{
	/// <summary>
	/// The piggy bank: the hard currency stored for the player, saved with the game, which they get by
	/// buying this break's tier; each break has its own cap and tier.
	/// </summary>
	public class PiggyBankIndicator : MonoBehaviour, ISaveable
	{
		private enum SaveTag
		{
			CurrentAmount,
			OldAmount,
			TimesBroken,
			AmountExpireDate
		}

		private const string TierPath = StoreItemPackData.ResourcesPath + "/PiggyBankTier";

		public event Action<int, int> StoredAmountChanged;
		public event Action<DateTime> AmountExpirationChanged;
		public event Action BrokenPiggyBank;

		public int CurrentAmount { get; private set; }

		public int OldAmount { get; private set; }

		public int TimesBroken { get; private set; }

		public DateTime AmountExpireDate { get; private set; }

		private static PiggyBankConfig Config
		{
			get { return PiggyBankConfig.Default; }
		}

		private int MaxAmount
		{
			get
			{
				var caps = Config.MaxAmountPerBreakList;
				return caps[Mathf.Min(TimesBroken, caps.Count - 1)];
			}
		}

		public float FillRatio
		{
			get { return (float)CurrentAmount / MaxAmount; }
		}

		public bool IsFull
		{
			get { return CurrentAmount >= MaxAmount; }
		}

		public bool IsPiggyBankCanOpen
		{
			get { return Config.IsPiggyBankEnabled && TimesBroken < Config.TotalTimesCanBeBroken; }
		}

		public bool CanBreakPiggy
		{
			get { return IsPiggyBankCanOpen && CurrentAmount > 0; }
		}

		public bool UseTimeout
		{
			get { return Config.UseTimeout; }
		}

		/// <summary>
		/// The level's end shows the bank when it gained something in the level.
		/// </summary>
		public bool ShoundShowOnLevel
		{
			get { return CurrentAmount > OldAmount; }
		}

		public bool MustShowPiggyPopup
		{
			get { return Config.UseEndLevelPopup && IsFull; }
		}

		public StoreItemPackData GetCurrentTier()
		{
			return Resources.Load<StoreItemPackData>(TierPath + Mathf.Min(TimesBroken + 1, Config.TotalTimesCanBeBroken));
		}

		/// <summary>
		/// Gives the stored amount as hard currency, empties the bank and counts the break.
		/// </summary>
		internal void Break()
		{
			int amount = CurrentAmount;
			int maxAmount = MaxAmount;
			App.User.HardCurrency += amount;
			CurrentAmount = OldAmount = 0;
			AmountExpireDate = DateTime.MinValue;
			TimesBroken++;
			if (StoredAmountChanged != null)
			{
				StoredAmountChanged(amount, 0);
			}
			if (AmountExpirationChanged != null)
			{
				AmountExpirationChanged(AmountExpireDate);
			}
			if (BrokenPiggyBank != null)
			{
				BrokenPiggyBank();
			}
			PiggyBankAnalystic.LogPiggyBankBroke(amount, maxAmount);
		}

		#region Implementation of ISaveable

		public SaveValue Save(SaveDocument document)
		{
			return new SaveObject
			{
				[SaveTag.CurrentAmount] = CurrentAmount,
				[SaveTag.OldAmount] = OldAmount,
				[SaveTag.TimesBroken] = TimesBroken,
				[SaveTag.AmountExpireDate] = AmountExpireDate
			};
		}

		public void Load(SaveValue saveValue, SaveDocument document)
		{
			var reader = saveValue as SaveObject;
			if (reader == null)
				return;

			CurrentAmount = reader[SaveTag.CurrentAmount];
			OldAmount = reader[SaveTag.OldAmount];
			TimesBroken = reader[SaveTag.TimesBroken];
			AmountExpireDate = reader[SaveTag.AmountExpireDate];
		}

		#endregion
	}
}
