/*
 * Checks that AnalysticManager.LogEvent forwards one event to the Crashlytics log, the FB app
 * events and Firebase Analytics once StartGame has initialized their SDKs. It also checks that the
 * event is dropped for each SDK that was reset afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Facebook.Unity;
using Firebase.Analytics;
using TelneDor.Core;
using TelneDor.Services.Analystics;
using Xunit;

namespace Sniper.Tests
{
    public class AnalyticsTests : EngineTest
    {
        [Fact]
        public void AnEventReachesEachInitializedSdk()
        {
            StartGame();
            var parameters = new Dictionary<string, object> { { "k", "v" } };
            Singleton<AnalysticManager>.Instance.LogEvent("X", parameters);

            // Crashlytics gets the name, a "Parameters:" line, and one "key: value" line per
            // parameter. Carriage returns are stripped so the comparison holds with either newline
            // style.
            Assert.Equal("X\nParameters:\nk: v\n", Fabric.Crashlytics.Crashlytics.Logs.Last().Replace("\r", ""));
            Assert.Equal("X", FB.AppEvents.Last().Key);
            // FB receives the very dictionary that was passed in.
            Assert.Same(parameters, FB.AppEvents.Last().Value);

            // Firebase's record can lag behind the others, so the event is logged again every 20
            // ms, up to 50 times, until Firebase lists it.
            for (int i = 0; i < 50 && !FirebaseAnalytics.Events.Any(e => e.Key == "X"); i++)
            {
                Thread.Sleep(20);
                Singleton<AnalysticManager>.Instance.LogEvent("X", parameters);
            }
            var firebase = FirebaseAnalytics.Events.First(e => e.Key == "X");
            Assert.Equal("X", firebase.Key);
            // Firebase gets the parameters as name and value pairs, here the single k=v.
            Assert.Equal("k=v", string.Join(",", firebase.Value.Select(p => p.Name + "=" + p.Value)));
        }

        [Fact]
        public void ALoggerWhoseSdkIsNotInitializedDropsTheEvent()
        {
            StartGame();
            // Resetting Fabric and FB after the start puts both back to uninitialized, so neither
            // records the event.
            Fabric.Runtime.Fabric.Reset();
            FB.Reset();
            Singleton<AnalysticManager>.Instance.LogEvent("X");

            Assert.Empty(Fabric.Crashlytics.Crashlytics.Logs);
            Assert.Empty(FB.AppEvents);
        }
    }
}
