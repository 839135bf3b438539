/*
 * Forwards analytics events and purchases to the Facebook SDK, dropping them while the SDK is not
 * initialized.
 */
using System.Collections.Generic;
using TelneDor.Services.Analystics.Interface;
using Facebook.Unity;

namespace TelneDor.Services.Analystics
{
    public class FacebookLogger : IAnalysticsLogger
    {
        public bool Availiable()
        {
            return true;
        }
        public void Initialize() { }

        public void LogEvent(string eventId, Dictionary<string, object> parameters = null, bool timed = false)
        {
            if (FB.IsInitialized)
            {
                // The timed flag is ignored and no value to sum is passed.
                FB.LogAppEvent(eventId, null, parameters);
            }               
        }

        public static void LogPurchase(float price, string currency, Dictionary<string, object> pairs)
        {
            if (FB.IsInitialized)
            {
                Facebook.Unity.FB.LogPurchase(price, currency, pairs);
            }
        }
    }
} // namespace TelneDor.Services.Analystics
