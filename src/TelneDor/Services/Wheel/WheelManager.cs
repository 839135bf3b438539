using System;
using TelneDor.Core;
using UnityEngine;

namespace TelneDor.Services.Wheel
{
	/// <summary>
	/// The wheel's spins, saved with the game: bought with diamonds as the wheel's data under Resources
	/// prices them, and one free spin a day, the first at the first start.
	/// </summary>
	public class WheelManager : Singleton<WheelManager>, ISaveable
	{
		private enum SaveTag
		{
			Spin,
			NextSpinBonusDate
		}

		private const string DataPath = "WheelData";

		/// <summary>
		/// The new count, then the old one.
		/// </summary>
		public static event Action<int, int> SpinChanged;

		[SerializeField]
		private int _extraSpinCost;

		[SerializeField]
		private int _extraSpinQuantity;

		private int _spin;

		public int Spin
		{
			get { return _spin; }
			private set
			{
				var old = _spin;
				_spin = value;
				if (SpinChanged != null && old != value)
				{
					SpinChanged(value, old);
				}
			}
		}

		public int ExtraSpinCost
		{
			get { return _extraSpinCost; }
		}

		public int ExtraSpinQuantity
		{
			get { return _extraSpinQuantity; }
		}

		/// <summary>
		/// DateTime.MinValue until the first free spin is given.
		/// </summary>
		public DateTime NextSpinBonusDate { get; private set; }

		public bool BonusSpinAvailable
		{
			get { return AppDateTime.UtcNow >= NextSpinBonusDate; }
		}

		private void Awake()
		{
			JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>(DataPath).text, this);
		}

		private void Start()
		{
			CheckDailyBonus();
		}

		/// <summary>
		/// Without enough hard currency nothing changes.
		/// </summary>
		public void BuySpin()
		{
			if (App.User.HardCurrency < ExtraSpinCost)
				return;

			App.User.HardCurrency -= ExtraSpinCost;
			Spin += ExtraSpinQuantity;
		}

		/// <summary>
		/// Once the date has come, gives the free spin and sets the next a day on.
		/// </summary>
		public void CheckDailyBonus()
		{
			if (!BonusSpinAvailable)
				return;

			NextSpinBonusDate = AppDateTime.UtcNow.AddDays(1);
			Spin++;
		}

		#region Implementation of ISaveable

		public SaveValue Save(SaveDocument document)
		{
			return new SaveObject
			{
				[SaveTag.Spin] = Spin,
				[SaveTag.NextSpinBonusDate] = NextSpinBonusDate
			};
		}

		public void Load(SaveValue saveValue, SaveDocument document)
		{
			var reader = saveValue as SaveObject;
			if (reader == null)
				return;

			_spin = reader[SaveTag.Spin];
			NextSpinBonusDate = reader[SaveTag.NextSpinBonusDate];
		}

		#endregion
	}
}
