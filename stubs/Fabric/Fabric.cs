// Stand-in for the Fabric SDK's runtime: records that it was initialized and writes it to the log.
namespace Fabric.Runtime
{
    public static class Fabric
    {
        public static bool Initialized { get; private set; }

        public static void Initialize()
        {
            Initialized = true;
            UnityEngine.Debug.Log("Fabric: initialized");
        }

        internal static void Reset()
        {
            Initialized = false;
            Crashlytics.Crashlytics.Logs.Clear();
            Crashlytics.Crashlytics.Keys.Clear();
        }
    }
}

namespace Fabric.Crashlytics
{
    /// <summary>Crashlytics' log and keys: kept, and written to the log.</summary>
    public static class Crashlytics
    {
        public static readonly System.Collections.Generic.List<string> Logs = new System.Collections.Generic.List<string>();
        public static readonly System.Collections.Generic.Dictionary<string, string> Keys = new System.Collections.Generic.Dictionary<string, string>();

        public static void Log(string message)
        {
            Logs.Add(message);
            UnityEngine.Debug.Log("Crashlytics: " + message);
        }

        public static void SetKeyValue(string key, string value)
        {
            Keys[key] = value;
        }
    }
}
