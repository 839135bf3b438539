/*
 * Reports piggy bank analytics. A deposit is logged only once the indicator's fill ratio reaches
 * one half, and is sorted into a 50, 75 or 90 percent event. A break is logged with the awarded
 * amount and that amount's share of the cap. Both events carry the count of times the bank has
 * been broken.
 */
using System.Collections.Generic;
using TelneDor.Core;
using TelneDor.Services.Analystics;
using UnityEngine;

namespace Store.PiggyBank
{
    public static class PiggyBankAnalystic
    {
        private enum EventType
        {
            PiggyBank50Full,
            PiggyBank75Full,
            PiggyBank90Full,
            BrokePiggyBank
        }

        public static void LogPiggyBankDeposit()
        {
            PiggyBankIndicator indicator =
                App.PiggyBankIndicator;

            float fillRatio = indicator.FillRatio;

            // Below 0.5 nothing is logged, so a ratio of 0.4 returns here.
            if (fillRatio < 0.5f)
            {
                return;
            }
            
            EventType eventType;
            // For example, 0.8 fails this range, matches the next one and becomes PiggyBank75Full.
            if (fillRatio >= 0.5f && fillRatio < 0.75f)
            {
                eventType = EventType.PiggyBank50Full;
            }
            else if (fillRatio >= 0.75f && fillRatio < 0.9f)
            {
                eventType = EventType.PiggyBank75Full;
            }
            else
            {
                // Ratios of 0.9 and above, including any above 1, land here.
                eventType = EventType.PiggyBank90Full;
            }

            Dictionary<string, object> attributes = new Dictionary<string, object>();
            attributes.Add("FillRatio", fillRatio);
            attributes.Add("TimesBroken", indicator.TimesBroken);
            Singleton<AnalysticManager>.Instance.LogEvent(eventType.ToString(), attributes, false);
        }

        public static void LogPiggyBankBroke(int awardedAmount, int maxAmount)
        {
            PiggyBankIndicator indicator =
                App.PiggyBankIndicator;
            
            Dictionary<string, object> attributes = new Dictionary<string, object>();
            attributes.Add("AmountAwarded", awardedAmount);
            // The ratio is clamped to the range 0–1, so awarding 3500 against a 3000 cap reports
            // 1.
            attributes.Add("FillRatio", Mathf.Clamp01((float)awardedAmount/ maxAmount));
            attributes.Add("TimesBroken", indicator.TimesBroken);
            Singleton<AnalysticManager>.Instance.LogEvent(EventType.BrokePiggyBank.ToString(), attributes, false);
        }
    }
}
