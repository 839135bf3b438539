using System;
using TelneDor.Core;
using UnityEngine;
using WeaponDatas;

/// <summary>
/// The daily login bonus, saved with the game: one prize a calendar day, in the order of the sequence
/// under Resources, then the weapon prize (LastBonus without one), then the sequence over again.
/// </summary>
public class DailyBonus : ISaveable
{
	private enum SaveTag
	{
		CurrentDay,
		LastCollectDate
	}

	public enum PrizeType
	{
		Soft,
		Hard,
		Weapon
	}

	[Serializable]
	public class Prize
	{
		public PrizeType PrizeType;
		public int PrizeValue;
		public WeaponData WeaponPrize;
	}

	private const string DataPath = "DailyBonus";

	[SerializeField]
	private Prize[] _bonusSequence;

	[SerializeField]
	private Prize _lastBonus;

	[SerializeField]
	private WeaponData _weaponPrize;

	private DateTime _lastCollectDate;

	public DailyBonus()
	{
		JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>(DataPath).text, this);
	}

	/// <summary>
	/// The index of the next prize to take.
	/// </summary>
	public int CurrentDay { get; private set; }

	/// <summary>
	/// No prize has been taken yet this calendar day.
	/// </summary>
	public bool CanGetPrize
	{
		get { return _lastCollectDate.Date != AppDateTime.UtcNow.Date; }
	}

	public Prize[] CurrentBonusSequence
	{
		get { return _bonusSequence; }
	}

	public Prize LastBonus
	{
		get { return _lastBonus; }
	}

	public WeaponData CurrentWeaponPrize
	{
		get { return _weaponPrize; }
	}

	/// <summary>
	/// Grants the day's prize and saves the game; null when it has been taken today.
	/// </summary>
	public Prize CollectBonus()
	{
		if (!CanGetPrize)
			return null;

		var prize = CurrentDay < _bonusSequence.Length ? _bonusSequence[CurrentDay]
			: _weaponPrize != null ? new Prize { PrizeType = PrizeType.Weapon, PrizeValue = 1, WeaponPrize = _weaponPrize }
			: _lastBonus;
		CurrentDay = CurrentDay < _bonusSequence.Length ? CurrentDay + 1 : 0;
		_lastCollectDate = AppDateTime.UtcNow;
		if (prize.PrizeType == PrizeType.Weapon)
		{
			prize.WeaponPrize.Amount++;
		}
		App.User.ApplyReward(new RewardsData.Info(prize.PrizeType == PrizeType.Soft ? prize.PrizeValue : 0,
			prize.PrizeType == PrizeType.Hard ? prize.PrizeValue : 0, 0, 0), true);
		return prize;
	}

	#region Implementation of ISaveable

	public SaveValue Save(SaveDocument document)
	{
		return new SaveObject
		{
			[SaveTag.CurrentDay] = CurrentDay,
			[SaveTag.LastCollectDate] = _lastCollectDate
		};
	}

	public void Load(SaveValue saveValue, SaveDocument document)
	{
		var reader = saveValue as SaveObject;
		if (reader == null)
			return;

		CurrentDay = reader[SaveTag.CurrentDay];
		_lastCollectDate = reader[SaveTag.LastCollectDate];
	}

	#endregion
}
