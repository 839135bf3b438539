using System;
using System.Collections.Generic;
using UnityEngine;


namespace Store.PriceTest
{
    [Serializable]
    public class PricingGroup
    {
        // List of a fixed number of price variations
        public List<int> Values = new List<int>();
        // Which countries does this pricing test run in?
        [CountryPickerAttribute(CountryProperty.Alpha2)]
        [SerializeField]
        public List<string> Countries = new List<string>();
        // List of probabilities for each price variation in Values
        public List<float> Probabilities = new List<float> {1.0f, };
    }
}
