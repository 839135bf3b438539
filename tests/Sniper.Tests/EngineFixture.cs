using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sniper.Tests
{
    /// <summary>Each test starts on an empty engine with its own save folder and no paying user.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string DataPath;
        static readonly string TimeZoneAtStart = Environment.GetEnvironmentVariable("TZ");

        protected EngineTest()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "sniper-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("SNIPER_DATA", DataPath);
            EngineLoop.Reset();
        }

        /// <summary>Starts the game as the first scene does, and runs frames past the initializer's second.</summary>
        protected static void StartGame(float seconds = 1.5f)
        {
            new GameObject("AppInitializer").AddComponent<AppInitializer>();
            EngineLoop.Run(seconds);
        }

        /// <summary>Sets the local time zone, as a player's phone abroad has it, until the test ends.</summary>
        protected static void LocalTimeZone(string id)
        {
            Environment.SetEnvironmentVariable("TZ", id);
            TimeZoneInfo.ClearCachedData();
        }

        public virtual void Dispose()
        {
            EngineLoop.Reset();
            LocalTimeZone(TimeZoneAtStart);
            TelneDor.Services.Ads.PayingUser = false;
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
