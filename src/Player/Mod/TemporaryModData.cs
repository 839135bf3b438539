/*
 * Temporary mod definition whose lifetime is a configured duration in hours, minutes and seconds.
 * InitExpireTimer gives a dirty item a new expiry counted from the current UTC time. It then runs
 * a per-frame coroutine on the given MonoBehaviour until the item's remaining time reaches zero.
 * At that point it calls CheckExpired, which unequips the item through the mod manager unless the
 * mod is executing in a level.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TelneDor;
using TelneDor.Core;
using Sniper;

namespace Player.Mod
{
    public abstract class TemporaryModData : ModData
    {
        int _durationHours = 0;                 // 적용 시간(시간)
        int _durationMinutes = 0;               // 적용 시간(분)
        int _durationSeconds = 0;               // 적용 시간(초)

        public override ModType ModType { get { return ModType.Temporary; } }
        public override string ModTypeString { get { return Localization.Get("TemporaryModType", true); } }

        public int DurationHours { get { return _durationHours; } set { _durationHours = value; } }
        public int DurationMinutes { get { return _durationMinutes; } set { _durationMinutes = value; } }
        public int DurationSeconds { get { return _durationSeconds; } set { _durationSeconds = value; } }

        public string DurationString
        {
            get
            {
                // Normalizes overflowing fields: hours 1, minutes 70 and seconds 130 give seconds
                // 10, total minutes 72, minutes 12 and total hours 2, so the string is formatted
                // with 2, 12, 10.
                int seconds = _durationSeconds % 60;                                // 초 초기화       
                int totalMinutes = _durationMinutes + _durationSeconds / 60;        // 분에 초를 더해준다.
                int minutes = totalMinutes % 60;                                      // 분 초기화       
                int totalHours = _durationHours + totalMinutes / 60;                // 시간에 분을 더해준다.

                string strFormat = Localization.Get("ModDuration", true).ToUpper();
                return String.Format(strFormat, totalHours, minutes, seconds);
            }
        }

        public override void InitExpireTimer(ModItem modItem, MonoBehaviour modManagerObj)
        {
            // Only a dirty item gets a new expiry, so initializing an item that is already timed
            // keeps its existing expiry.
            if (modItem.ExpireTimeDirty == true)
            {
                modItem.UpdateStat();

                // 만료 일시 계산 : 현재 시간을 기준으로 연장
                modItem.ExpireTime = AppDateTime.UtcNow.AddHours(_durationHours);
                modItem.ExpireTime = modItem.ExpireTime.AddMinutes(_durationMinutes);
                modItem.ExpireTime = modItem.ExpireTime.AddSeconds(_durationSeconds);

                modItem.ExpireTimeDirty = false;
                modItem.SetupEventListeners();
            }

            // The coroutine runs on the passed object, not on this data object.
            modManagerObj.StartCoroutine(StartExpirationTimer(modItem));
        }

        IEnumerator StartExpirationTimer(ModItem modItem)
        {
            // 만료 시간까지 기다린다.
            while (modItem.RemainingTime.TotalSeconds > 0)
            {
                yield return null;
            }

            CheckExpired(modItem);
        }

        public override void CheckExpired(ModItem modItem)
        {
            // If the mod is still executing in a level when time runs out, nothing happens here,
            // and the timer coroutine has already ended.
            if (modItem.RemainingTime.TotalSeconds <= 0 && modItem.ModInfo.IsExcutingInLevel == false)
            {
                modItem.CleanEventListeners();
                App.ModManager.UnequipMod(modItem);
            }
        }

        public override void UpdateAllModStats(ModItem modItem)
        {
            CalcSpecificModStat(modItem.CurrentLevel);
        }
    }
}
