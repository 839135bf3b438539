// Stand-in for the Firebase SDK: its dependencies are always available; analytics events are kept and written to the log.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available
    }

    public static class FirebaseApp
    {
        public static Task<DependencyStatus> CheckDependenciesAsync()
        {
            // Always Available at once, without checking the device; the SDK can report missing or
            // outdated Google Play services.
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        public string Name { get; private set; }
        public string Value { get; private set; }

        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }
    }

    public static class FirebaseAnalytics
    {
        /// <summary>The events logged: name and parameters.</summary>
        public static readonly List<KeyValuePair<string, Parameter[]>> Events = new List<KeyValuePair<string, Parameter[]>>();

        internal static void Reset()
        {
            lock (Events) Events.Clear();
        }

        public static void LogEvent(string name)
        {
            LogEvent(name, new Parameter[0]);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            lock (Events) Events.Add(new KeyValuePair<string, Parameter[]>(name, parameters));
            UnityEngine.Debug.Log("Firebase: event " + name);
        }
    }
}
