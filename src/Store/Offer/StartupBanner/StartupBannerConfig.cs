/*
 * Serializable startup-banner settings with inline defaults. A static Default instance shares
 * those values, and RemoteKey names the block.
 */
using UnityEngine;

namespace Store.Offer.StartupBanner
{
    [System.Serializable]
    public class StartupBannerConfig
    {
        public static readonly string RemoteKey = "StartupBanner";

        public bool Enabled = true;
        /// <summary>
        /// Mutable array, even when reached through Default.
        /// </summary>
        public int[] BannerOrder = new int[] { 0, 1, 5, 2, 4, 6 };
        public int BannerMaxDeclineCount = 3;
        public int MinLevelToShow = 4;

        public static readonly StartupBannerConfig Default = new StartupBannerConfig();
    }
}
