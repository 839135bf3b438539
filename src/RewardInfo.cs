/*
 * Holds a serializable reward made of an XP amount and a list of item packs. It can be built
 * empty, from an item array, or from rewards data whose soft, hard and energy amounts become three
 * packs keyed by the constant ids; both implicit conversions go through that path.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class RewardInfo {
    internal const string SOFTCURRENCYITEMID = "92038b7b76f747444abeb3a30d9dce50";
    internal const string HARDCURRENCYITEMID = "a1493417287fa9e4ea0bb10039e03894";
    internal const string ENERGYCURRENCYITEMID = "c6423d1d6c81a124680adf4ccfceeba4";

    [SerializeField] int _xp;

	[SerializeField] List<ItemDataPack> _items;

	public RewardInfo() {
        _items = new List<ItemDataPack>();
	}

	public RewardInfo(RewardsData.Info rewardsData) {
        _items = new List<ItemDataPack>();
		// A null info leaves an empty list and zero XP.
		if (rewardsData != null) {
			// All three packs are added even when an amount is zero.
			_items.Add(new ItemDataPack(SOFTCURRENCYITEMID, rewardsData.SoftCurrency));
			_items.Add(new ItemDataPack(HARDCURRENCYITEMID, rewardsData.HardCurrency));
			_items.Add(new ItemDataPack(ENERGYCURRENCYITEMID, rewardsData.Energy));
			_xp = rewardsData.XP;
		}
	}

	public RewardInfo(ItemDataPack[] items) {
        _items = new List<ItemDataPack>(items);
	}

    public ItemDataPack[] Items {
        get {
            // Returns a copy, so edits to the array leave the reward unchanged.
            return _items.ToArray();
        }
    }

    public List<ItemDataPack> ItemsList {
        get {
            // Exposes the live list, so caller edits change this reward.
            return _items;
        }
    }

	public static implicit operator RewardInfo(RewardsData rewardsData) {
		return new RewardInfo(rewardsData.Reward);
	}

	public static implicit operator RewardInfo(RewardsData.Info info) {
		return new RewardInfo(info);
	}
}
