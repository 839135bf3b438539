// Stand-in for the Facebook SDK (Facebook.Unity): no one is logged in until a test's own call logs a user in.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public static class FB
    {
        /// <summary>The app events and purchases logged: name and parameters.</summary>
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> AppEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static bool IsLoggedIn { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init()
        {
            IsInitialized = true;
        }

        internal static void Reset()
        {
            IsInitialized = false;
            IsLoggedIn = false;
            AppEvents.Clear();
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            AppEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(logEvent, parameters));
            UnityEngine.Debug.Log("FB: app event " + logEvent);
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            AppEvents.Add(new KeyValuePair<string, Dictionary<string, object>>("fb_mobile_purchase", parameters));
            UnityEngine.Debug.Log("FB: purchase " + logPurchase + " " + currency);
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
            UnityEngine.Debug.Log("FB: logged out");
        }

        /// <summary>Logs a user in, as the player would in Facebook's own dialog.</summary>
        public static void LogInTestUser()
        {
            IsLoggedIn = true;
            UnityEngine.Debug.Log("FB: logged in");
        }
    }
}
