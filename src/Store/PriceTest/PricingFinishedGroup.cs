/*
 * A serializable pair of one price value, starting at the legacy price, and the countries it
 * applies to.
 */
using System;
using System.Collections.Generic;

namespace Store.PriceTest
{
    [Serializable]
    public class PricingFinishedGroup
    {
        public Int32 Value = PricingTest.LegacyPrice;
        public List<string> Countries = new List<string>();
    }
}
