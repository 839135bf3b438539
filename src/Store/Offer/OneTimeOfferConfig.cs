/*
 * Serializable settings for one-time offers, with defaults written inline on public fields so a
 * deserialized copy only needs to override what differs. A shared Default instance carries those
 * starting values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Store.Offer
{
    [System.Serializable]
    public class OneTimeOfferConfig
    {
        public static readonly string RemoteKey = "OneTimeOffer";

        public bool Enabled = true;
        public List<int> Discounts = new List<int>() { 50, 60, 70, 80 };
        public List<int> DiscountsWithMoney = new List<int>() { 10, 15, 20 };
        public List<string> Ignored = new List<string>();
        public List<string> IgnoredWithMoney = new List<string>();
        public List<float> DeltaRequirements = new List<float>() { 0.1f, 0.15f, 0.2f };
        /// <summary>
        /// Holds 0, 2 and 1, each a valid index into the three-entry DeltaRequirements default
        /// list.
        /// </summary>
        public List<int> DeltaOrder = new List<int>() { 0, 2, 1 };
        public int LastItemIgnoreCount = 2;
        public int LastDiscountIgnoreCount = 1;
        public int LevelNumberToStartCount = 4;
        public int MinPlayCountToShow = 4;
        public int MaxOffersPerSession = 1;
        public List<int> PlayContRequirements = new List<int>() { 4, 7, 10, 15, 20, 25 };
        public float SessionThresholdMinutes = 10;
        public float WithMoneyOfferChance = 0.3f;
        public List<List<string>> NewRegionOffers = new List<List<string>>();

        /// <summary>
        /// Only the reference is read-only: its lists stay mutable, so edits through Default reach
        /// every reader of it.
        /// </summary>
        public static readonly OneTimeOfferConfig Default = new OneTimeOfferConfig();
    }
}
