/*
 * Sends each logged event to the Crashlytics, Facebook and Firebase loggers in that order. Any
 * logger whose Availiable check answers false at that moment is skipped.
 */
using System.Collections.Generic;
using TelneDor.Core;
using TelneDor.Services.Analystics.Interface;

namespace TelneDor.Services.Analystics
{
    /// <summary>
    /// Hands each event on to the analytics SDKs that are available.
    /// </summary>
    public class AnalysticManager : Singleton<AnalysticManager>
    {
        private readonly List<IAnalysticsLogger> _loggers = new List<IAnalysticsLogger>
        {
            new CrashlyticsLogger(),
            new FacebookLogger(),
            new FirebaseLogger()
        };

        public void LogEvent(string eventId, Dictionary<string, object> parameters = null, bool timed = false)
        {
            foreach (var logger in _loggers)
            {
                // Availability is asked for each event, so a logger that becomes ready later
                // starts getting events without being added again.
                if (logger.Availiable())
                {
                    logger.LogEvent(eventId, parameters, timed);
                }
            }
        }
    }
}
