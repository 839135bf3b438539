/*
 * Builds IAP id choosers that all share the one PricingTest given at construction, so each chooser
 * reads the same pricing group.
 */
using UnityEngine;

namespace Store.PriceTest.IAP
{
    public class IapIdChooserFactory
    {
        private readonly PricingTest _pricingTest;


        public IapIdChooserFactory(PricingTest pricingTest)
        {
            _pricingTest = pricingTest;
        }

        public IapIdChooser CreatePricingTestIdChooser()
        {
            return new PricingTestIapIdChooser(_pricingTest);
        }
    }
}
