/*
 * Logs promo-banner analytics events through the AnalysticManager singleton and tags each with a
 * sequence number stored in PlayerPrefs under "BannerSeq". Showing a banner bumps the counter
 * first. A later cancel or accept then reads that same number until the next show.
 */
using UnityEngine;
using System.Collections.Generic;
using TelneDor.Services.Analystics;
using TelneDor.Core;

namespace Store.Offer.StartupBanner
{
    public class StartupBannerAnalytics
    {
        public static void IncrementBannerSeq()
        {
            // A missing key reads as 0, so the first call stores 1.
            PlayerPrefs.SetInt("BannerSeq", PlayerPrefs.GetInt("BannerSeq", 0) + 1);
        }

        public static void PromoBannerShowed(string type, Dictionary<string, object> additionalParams)
        {
            IncrementBannerSeq();
            var bannerSeq = PlayerPrefs.GetInt("BannerSeq", 0);
            var parameters = new Dictionary<string, object>
            {
                {"Product", type},
                {"seq", bannerSeq }
            };
            if (additionalParams != null)
            {
                foreach (var item in additionalParams)
                {
                    // Indexer assignment lets caller entries replace Product or seq instead of
                    // throwing on duplicate keys.
                    parameters[item.Key] = item.Value;
                }
            }
            Singleton<AnalysticManager>.Instance.LogEvent("PopupPromo_Show", parameters, false);
        }

        internal static void PromoBannerCancel(string type, Dictionary<string, object> parameters)
        {
            // Reads without incrementing, so it reports the latest show's number, or 0 if none was
            // stored.
            var bannerSeq = PlayerPrefs.GetInt("BannerSeq");
            if (parameters == null) parameters = new Dictionary<string, object>();
            // The caller's dictionary is modified in place, and this lowercase key differs from
            // the show event's "Product".
            parameters["product"] = type;
            parameters["seq"] = bannerSeq;
            Singleton<AnalysticManager>.Instance.LogEvent("PopupPromo_Cancel", parameters, false);
        }

        internal static void PromoBannerAccept(string type, Dictionary<string, object> parameters)
        {
            var bannerSeq = PlayerPrefs.GetInt("BannerSeq");
            if (parameters == null) parameters = new Dictionary<string, object>();
            parameters["product"] = type;
            parameters["seq"] = bannerSeq;
            Singleton<AnalysticManager>.Instance.LogEvent("PopupPromo_Accept", parameters, false);
        }
    }
}
