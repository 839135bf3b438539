// Stand-in for UnityEngine.Application: the data folder from SNIPER_DATA, quitting, and URLs written to the log.
using System;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { ChineseSimplified = 40, ChineseTraditional = 41 }

    public static class Application
    {
        /// <summary>The folder named by SNIPER_DATA, or one under the system temp folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("SNIPER_DATA");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "sniper-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static bool isEditor { get { return false; } }
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.example.sniper";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>The last URL that the game asked to open.</summary>
        public static string LastOpenedURL { get; private set; }

        public static void OpenURL(string url)
        {
            LastOpenedURL = url;
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>Quits at the end of the frame, sending OnApplicationQuit.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineLoop.RequestQuit();
        }
    }
}
