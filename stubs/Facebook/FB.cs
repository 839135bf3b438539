// Stand-in for the Facebook SDK (Facebook.Unity): no one is logged in until a test's own call logs a user in.
namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsLoggedIn { get; private set; }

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
