/*
 * Describes the player profile: energy with its recharge timing, soft and hard currency, XP and
 * level, and the weapons the player can use. Most settable values have a matching change event, so
 * listeners can react without polling.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using WeaponDatas;

namespace User {
  public interface IUserProfile {
    int Energy {
      get; set;
    }
    DateTime FullRechargeEnergyTime {
      get;
    }
    int HardCurrency {
      get; set;
    }
    bool IsEnergyFull {
      get;
    }
    int MaxEnergy {
      get;
    }
    DateTime NextEnergyTime {
      get;
    }
    /// <summary>
    /// Soft currency is a long while hard currency is an int, and SoftCurrencyChanged carries longs
    /// to match.
    /// </summary>
    long SoftCurrency {
      get; set;
    }
    TimeSpan TimeToFullRechargeEnergy {
      get;
    }
    TimeSpan TimeToNextEnergy {
      get;
    }
    IEnumerable<WeaponData> UsableWeapons {
      get;
    }
    int XP {
      get; set;
    }
    int XPLevel {
      get; set;
    }
    int XPToNextLeveL {
      get;
    }

    event Action<int, int> EnergyChanged;
    event Action EnergyRechargeTimeChanged;
    event Action<int, int> HardCurrencyChanged;
    event Action<long, long> SoftCurrencyChanged;
    event Action<int, int> XPChanged;
    event Action<int, int, RewardsData.Info> XPLevelChanged;

	DateTime GetRechargeEnergyTime(int amount);
    TimeSpan GetTimeToRechargeEnergy(int amout);

	int GetXPToNextLevel(int level);
  }
}
