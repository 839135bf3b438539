using System.Collections.Generic;
using UnityEngine;
using WeaponDatas;

/// <summary>
/// A mission of a region: its kind, texts, energy cost, reward and weapon requirements; its wins are
/// the player's progress.
/// </summary>
public class LevelData : ScriptableObject
{
	public enum Type
	{
		Normal,
		Special,
		Repetition,
		Daily,
		TimeEvent,
		Tournament
	}

	[SerializeField]
	private Type _levelType;
	[SerializeField]
	private string _title;
	[SerializeField]
	private string _mapTitle;
	[SerializeField]
	private string _briefMenus;
	[SerializeField]
	private int _energyCost;
	[SerializeField]
	private RewardsData.Info _missionReward = new RewardsData.Info();
	[SerializeField]
	private Params _weaponRequirements = new Params();
	[SerializeField]
	private List<Category> _allowedWeaponCategories = new List<Category>();

	private int _numberOfWins;

	internal System.Action<LevelData> WinsChanged;

	public Type LevelType
	{
		get { return _levelType; }
	}

	/// <summary>
	/// The level's place among its region's levels of its kind, from 0.
	/// </summary>
	public int Number { get; internal set; }

	public RegionData Region { get; internal set; }

	public string Title
	{
		get { return Localization.Get(_title); }
	}

	public string MapTitle
	{
		get { return Localization.Get(_mapTitle); }
	}

	public string BriefMenus
	{
		get { return Localization.Get(_briefMenus); }
	}

	public int EnergyCost
	{
		get { return _energyCost; }
	}

	public RewardsData.Info MissionReward
	{
		get { return _missionReward; }
	}

	public Params WeaponRequirements
	{
		get { return _weaponRequirements; }
	}

	public List<Category> AllowedWeaponCategories
	{
		get { return _allowedWeaponCategories; }
	}

	public int NumberOfWins
	{
		get { return _numberOfWins; }
		set
		{
			_numberOfWins = value;
			if (WinsChanged != null)
			{
				WinsChanged(this);
			}
		}
	}

	public bool IsCompleted
	{
		get { return _numberOfWins > 0; }
	}

	public bool IsProgressLevel
	{
		get { return _levelType == Type.Normal; }
	}

	public bool IsRepetition
	{
		get { return _levelType == Type.Repetition; }
	}

	public bool IsDaily
	{
		get { return _levelType == Type.Daily; }
	}

	public bool IsTimeEvent
	{
		get { return _levelType == Type.TimeEvent; }
	}

	public bool IsTournament
	{
		get { return _levelType == Type.Tournament; }
	}

	/// <summary>
	/// The level still recommends more than these weapon parameters: they fall short of its
	/// requirements.
	/// </summary>
	public bool HasRecommendedWeaponParams(IParams weaponParams)
	{
		return !weaponParams.IsBetterThan(_weaponRequirements);
	}
}
