/*
 * Serializable pair tying a startup banner type to a version number.
 */
using System;
using UnityEngine;

namespace Store.Offer.StartupBanner
{
    [Serializable]
    public class StartupBannerVersion
    {
        public StartupBannerType Type;
        public int Version;
    }
}
