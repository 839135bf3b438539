/*
 * Holds one reward as an editable asset. Info carries soft currency as a long and hard currency,
 * energy and experience as ints, and Reward hands out the asset's own Info instance rather than a
 * copy.
 */
using System;
using UnityEngine;

/// <summary>
/// A reward as the editor sets it: currencies, energy and experience.
/// </summary>
public class RewardsData : ScriptableObject
{
    [Serializable]
    public class Info
    {
        public long SoftCurrency;
        public int HardCurrency;
        public int Energy;
        public int XP;

        public Info()
        {
        }

        public Info(long softCurrency, int hardCurrency, int energy, int xp)
        {
            SoftCurrency = softCurrency;
            HardCurrency = hardCurrency;
            Energy = energy;
            XP = xp;
        }
    }

    [SerializeField]
    private Info _reward = new Info();

    public Info Reward
    {
        get { return _reward; }
    }
}
