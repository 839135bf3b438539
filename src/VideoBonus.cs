/*
 * Counts level loads once a set level is complete and, when the count reaches a threshold from
 * remote config, turns on a video-reward offer and moves on to the next threshold. Counting only
 * happens after Init has subscribed OnLevelLoaded. GetGift returns null until the offer is on and
 * an incentivized video can be shown, then builds a powerup or currency gift. ShowedGift turns the
 * offer off. Save and Load keep the counter, the threshold index, the flag and the id of the last
 * powerup chosen.
 */
using System.Linq;
using Framework;
using TelneDor.Core;
using TelneDor.Services;
using Player.Powerup;
using UnityEngine;
using Random = UnityEngine.Random;


public class VedioBonus : IOffer, ISaveable
{
	private int _playCount;
	private int _currentMaxPlayCountIndex;

	private bool _canShowOffer;

	enum SaveTag { PlayCount, CanShowOffer, CurrentMaxPlayCount, LastGiveItem }

	private ItemData _lastGivenItem;
	private ItemData _currentGiftItem;

	private static VideoBonusConfig Config
	{
		get { return RemoteConfig.Get(VideoBonusConfig.RemoteKey, VideoBonusConfig.Default); }
	}

	public int PlayCount
	{
		set
		{
			// Only this setter clamps to the range 0 to MaxPlayCount; OnLevelLoaded increments
			// _playCount directly.
			_playCount = Mathf.Clamp(value, 0, MaxPlayCount);
		}

		get { return _playCount; }
	}


	public int MaxPlayCount
	{
		// Past the end, the last entry repeats: with the defaults 5, 7, 10, 15, index 6 gives 15.
		get { return Config.MaxPlayCounts[Mathf.Clamp(_currentMaxPlayCountIndex, 0, Config.MaxPlayCounts.Count - 1)]; }
	}

	public int CurrentPlayCountIndex
	{
		set { _currentMaxPlayCountIndex = value; }
		get { return _currentMaxPlayCountIndex; }
	}

	public VideoGift GetGift
	{
		get
		{
			if (!CanShowOffer || !App.Ads.CanShowIncentivizedVideo)
				return null;

			return App.UsePowerups ? GetPowerupGift : GetCurrencyGift;
		}
	}

	public VideoGift GetCurrencyGift
	{
		get
		{
			var gift = new VideoGift();

			int playerTopRegionNumber = App.User.Regions.Top.Number;

			// Above HardOnlyRegion, only hard currency is given, indexed by how far above: with
			// the defaults, top region 4 gives 4 - 2 = 2, clamped to entry 0, so 2 hard currency.
			if (playerTopRegionNumber > Config.HardOnlyRegion)
			{
				playerTopRegionNumber = playerTopRegionNumber - Config.HardOnlyRegion;

				gift.Item = App.User.HardCurrencyData;
				gift.Amount = Config.HardCurrencies[Mathf.Min(playerTopRegionNumber, Config.HardCurrencies.Count - 1)];

				return gift;
			}

			// The index grows each time an offer opens, so gifts alternate between soft (even) and
			// hard (odd). For example, index 0 in region 1 gives SoftCurrencies[1] = 1000.
			if (_currentMaxPlayCountIndex % 2 != 0)
			{
				gift.Item = App.User.HardCurrencyData;
				gift.Amount = Config.HardCurrencies[Mathf.Min(playerTopRegionNumber, Config.HardCurrencies.Count - 1)];
			}
			else
			{
				gift.Item = App.User.SoftCurrencyData;
				gift.Amount = Config.SoftCurrencies[Mathf.Min(playerTopRegionNumber, Config.SoftCurrencies.Count - 1)];
			}

			return gift;
		}
	}

	public VideoGift GetPowerupGift
	{
		get
		{
			var powerups = App.User.Inventory.OfType<PowerupData>().ToList();
			// The last given powerup is left out so the same one is not offered twice in a row,
			// unless it is the only one owned.
			if (powerups.Count > 1)
				powerups.Remove(_lastGivenItem as PowerupData);
			// Each read of this property makes a new random pick and overwrites _currentGiftItem,
			// which Save writes as LastGiveItem.
			_currentGiftItem = powerups[Random.Range(0, powerups.Count)];

			var gift = new VideoGift();
			gift.Item = _currentGiftItem;
			gift.Amount = 1;

			return gift;
		}
	}

	public void OnLevelLoaded(string levelName, int levelNumber)
	{
		if (!Config.Enabled)
			return;

		// Counting waits until region 0 has level LevelNumberToStartCount complete, and pauses
		// while an offer is waiting.
		if (!_canShowOffer && App.User.Regions[0].NormalLevels.IsLevelComplete(Config.LevelNumberToStartCount))
		{
			_playCount++;
			// With index 0 the threshold is 5; the fifth counted load resets the counter, opens
			// the offer and sets the index to 1, so the next threshold is 7.
			if (PlayCount >= MaxPlayCount)
			{
				_playCount = 0;
				_canShowOffer = true;
				_currentMaxPlayCountIndex++; // Increment to next max play count
				App.SaveGame();
			}
		}
	}

	public void ShowedGift()
	{
		// The state is saved at once so that a reload does not bring a shown offer back.
		_canShowOffer = false;
		App.SaveGame();
	}

	public bool CanShowOffer
	{
		get { return _canShowOffer; }
		set	{ _canShowOffer = value; }
	}

	public void Init()
	{
		App.LevelLoaded += OnLevelLoaded;
	}

	public void DeInit()
	{
		App.LevelLoaded -= OnLevelLoaded;
	}

	public void OnStartSession()
	{
	}

	public void OnEndSession()
	{
	}

	#region Implementation of ISaveable

	public SaveValue Save(SaveDocument document)
	{
		var writer = new SaveObject();
		writer[SaveTag.CurrentMaxPlayCount] = new SaveNumber(_currentMaxPlayCountIndex);

		if (_playCount != -1)
			writer[SaveTag.PlayCount] = new SaveNumber(_playCount);
		writer[SaveTag.CanShowOffer] = _canShowOffer;
		if (_currentGiftItem != null)
			writer[SaveTag.LastGiveItem] = new SaveString(_currentGiftItem.UniqueId);

		return writer;
	}

	public void Load(SaveValue saveValue, SaveDocument document)
	{
		var reader = saveValue as SaveObject;
		if (reader == null)
			return;

		// CurrentMaxPlayCount and CanShowOffer are read with no Has check; PlayCount and
		// LastGiveItem are read only if present, otherwise the fields keep their values.
		_currentMaxPlayCountIndex = reader[SaveTag.CurrentMaxPlayCount];

		if (reader.Has(SaveTag.PlayCount))
			_playCount = reader[SaveTag.PlayCount];

		_canShowOffer = reader[SaveTag.CanShowOffer];

		if (reader.Has(SaveTag.LastGiveItem))
			_lastGivenItem = App.User.Inventory.FindUniqueId(reader[SaveTag.LastGiveItem]);
	}

	#endregion
}

[System.Serializable]
public class VideoBonusConfig
{
	public static readonly string RemoteKey = "VideoBonus";
	public static readonly VideoBonusConfig Default = new VideoBonusConfig();

	public bool Enabled = true;
	public int LevelNumberToStartCount = 15;

	// Plays needed before each offer; the index moves to the next entry every time an offer becomes available
	public System.Collections.Generic.List<int> MaxPlayCounts = new System.Collections.Generic.List<int>() { 5, 7, 10, 15 };

	public System.Collections.Generic.List<int> SoftCurrencies = new System.Collections.Generic.List<int>() { 500, 1000 };
	public System.Collections.Generic.List<int> HardCurrencies = new System.Collections.Generic.List<int>() { 2 };

	/// <summary>
	/// This is the region number above which currency gifts are hard currency only.
	/// </summary>
	public int HardOnlyRegion = 2;

}

[System.Serializable]
public class VideoGift
{
	public ItemData Item;
	public int Amount;
}
