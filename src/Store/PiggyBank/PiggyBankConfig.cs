/*
 * Piggy bank settings with built-in defaults; the static Default field shares one instance holding
 * these values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Store.PiggyBank
{
    class PiggyBankConfig
    {
        public bool IsPiggyBankEnabled = true;
        
        public int RewardPerLevelAmount = 25;

        public int TotalTimesCanBeBroken = 3;

        public bool UseTimeout = true;

        public int TimeoutDurationDays = 7;

        public bool IsTimeoutReal = false;

        public bool UseEndLevelPopup = false;

        public int LevelDelayBetweenPopup = 5;

        /// <summary>
        /// One cap per break, three entries, matching TotalTimesCanBeBroken's default of 3.
        /// </summary>
        public List<int> MaxAmountPerBreakList = new List<int>()
        {
            300, 3000, 6000
        };

        public static PiggyBankConfig Default = new PiggyBankConfig();
    }
}
