/*
 * Serializable pairing of store pack data with its thumbnail object.
 */
using UnityEngine;

namespace Store.Offer.StartupBanner.UI
{
    [System.Serializable]
    public class UIStartupBannerOfferElement
    {
        public StoreItemPackData PackData;
        public GameObject Thumbnail;
    }
}
