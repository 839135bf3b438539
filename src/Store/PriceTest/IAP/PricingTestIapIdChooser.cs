/*
 * Picks which IAP id a buyable item sells under: its default id, unless the current pricing group
 * matches one of the item's listed ids.
 */
using System.Linq;

namespace Store.PriceTest.IAP
{
    public class PricingTestIapIdChooser : IapIdChooser
    {
        private readonly PricingTest PricingTest;

        public PricingTestIapIdChooser(PricingTest pricing)
        {
            PricingTest = pricing;
        }

        public string FindBestFitIap(BuyableInfo info)
        {
            var iapId = info.DefaultIapId;
            if (info.AllIapIds != null && info.AllIapIds.Count > 0)
            {
                var group = PricingTest.PricingGroup;
                // A group of -1 is skipped, which leaves the default id.
                if (group != -1)
                {
                    // Only the first entry with a matching group is used; with no match the
                    // default id is kept.
                    var pricing = info.AllIapIds.FirstOrDefault(p => p.PricingGroup == group);
                    if (pricing != null)
                    {
                        iapId = pricing.IapId;
                    }
                }
            }

            return iapId;
        }
    }
}
