/*
 * Serializable pair of an in-app purchase id and an integer pricing group, filled by Unity
 * serialization or the two-argument constructor and exposed read-only.
 */
using System;
using UnityEngine;

namespace Store.PriceTest.IAP
{
    [Serializable]
    public class IAPPricing
    {
        [SerializeField] private int _pricingGroup;
        [SerializeField] private string _iapId;

        /// <summary>
        /// Leaves the id null and the group 0 until serialized data fills them.
        /// </summary>
        public IAPPricing ()
        {
            
        }

        public IAPPricing (string id, int group)
        {
            this._pricingGroup = group;
            this._iapId = id;
        }

        public int PricingGroup
        {
            get
            {
                return _pricingGroup;
            }
        }

        public string IapId
        {
            get
            {
                return _iapId;
            }
        }
    }
}
