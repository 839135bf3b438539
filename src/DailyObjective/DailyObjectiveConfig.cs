/*
 * Configures daily objectives for remote settings: whether the feature is on, the starting level,
 * how many objectives a day, whether rerolls are allowed, and the bonuses. Each
 * DailyObjectiveBonus holds an item id, an amount and a percentage, and turns into a Reward only
 * when the id resolves to an item in the user's inventory. The config serializes itself to JSON
 * under a fixed key.
 */
using System.Collections.Generic;
using TelneDor.Attribute;
using TelneDor.Core;
using TelneDor.Utilities;
using Sniper.Data;
using UnityEngine;


namespace DailyObjective
{
[System.Serializable]
public class DailyObjectiveBonus
{
    /// <summary>
    /// Either empty or the id of an item held in the user's inventory.
    /// </summary>
    [ItemDataPicker]
    public string _bonusItemId;
    public int _bounsAmount;
    [Range(0,10)]
    public float _bonusPercent = 0.0f;

    public ItemData BonusItem {
        get {
            if (string.IsNullOrEmpty(_bonusItemId)) {
                return null;
            }
            // May still be null if the user's inventory has no item with this id.
            return App.User.Inventory.FindUniqueId(_bonusItemId);
        }
    }

    public int Amount {
        get {
            return _bounsAmount;
        }
    }

    public float Percentage {
        get {
            return _bonusPercent;
        }
    }

    public Reward ToReward()
    {
        // BonusItem is read twice here, so the inventory lookup runs twice; a bonus with no item
        // yields a null reward.
        if (BonusItem != null)
        {
            return new Reward(BonusItem, Amount);
        }
        return null;
    }

}

[System.Serializable]
public class DailyObjectiveConfig : IRemoteSettingObject
{
    public static readonly string RemoteKey = "DailyObjective";
    public bool Enabled = true;
    public int LevelStart = 5;
    public int TotalPerDay = 10;
    public bool AllowReroll = true;
    /// <summary>
    /// Starts with one entry, and any instance created with new gets this same list.
    /// </summary>
    public List<DailyObjectiveBonus> ObjectiveBonus = new List<DailyObjectiveBonus>()
    {
        new DailyObjectiveBonus()
        {
            _bonusItemId = "a1493417287fa9e4ea0bb10039e03894",
            _bonusPercent = 10.0f,
            _bounsAmount = 10
        },
    };

    public DailyObjectiveBonus DefaultBonus = new DailyObjectiveBonus()
    {
        _bonusItemId = "a1493417287fa9e4ea0bb10039e03894",
        _bonusPercent = 10.0f,
        _bounsAmount = 10
    };

    /// <summary>
    /// One shared instance; changing its fields changes what every user of Default sees.
    /// </summary>
    public static DailyObjectiveConfig Default = new DailyObjectiveConfig();

    public string RemoteSettingKey { get { return RemoteKey; } }
    /// <summary>
    /// The whole object is serialized, so every public field is part of the remote content.
    /// </summary>
    public string RemoteSettingContent { get { return JsonHelper.ToJson(this);} }
}
}
