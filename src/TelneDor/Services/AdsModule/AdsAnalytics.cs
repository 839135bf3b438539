using System;
using System.Collections.Generic;
using TelneDor.Core;
using TelneDor.Services.Analystics;

namespace TelneDor.Services.AdsModule
{
    /// <summary>
    /// Logs the ads' loads and shows, by provider and placement.
    /// </summary>
    public static class AdsAnalytics
    {
        public enum InterstitialEvent
        {
            Caching,
            Cached,
            CacheFailed,
            Shown,
            Closed
        }

        public enum VideoEvent
        {
            Caching,
            Cached,
            CacheFailed,
            Shown,
            Closed
        }

        /// <summary>
        /// The event is named by its kind and member, e.g. "Video_Shown".
        /// </summary>
        public static void LogAdEvent(Enum adEvent, string providerId, string placement = null)
        {
            var parameters = new Dictionary<string, object> { { "Provider", providerId } };
            if (placement != null)
            {
                parameters.Add("Placement", placement);
            }
            var kind = adEvent.GetType().Name.Replace("Event", "");
            Singleton<AnalysticManager>.Instance.LogEvent(kind + "_" + adEvent, parameters, false);
        }
    }
}
