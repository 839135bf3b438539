/*
 * Implements the analytics logger interface by writing each event as text to the Crashlytics log
 * rather than as a structured event. Events are skipped while Fabric is not initialized. Session
 * and timed-event notices become plain events that carry their details in the event text.
 * Parameters are flattened into one "key: value" line each, after a "Parameters:" header.
 */
using System.Collections.Generic;
using System.Text;
using TelneDor.Services.Analystics.Interface;

namespace TelneDor.Services.Analystics
{
    public class CrashlyticsLogger : IAnalysticsLogger
    {
        public void Initialize() { }

        #region 埋点函数
        public void LogEvent(string eventId, bool timed = false)
        {
            // Events arriving before initialization are dropped, not queued.
            if (Fabric.Runtime.Fabric.Initialized)
            {
                Fabric.Crashlytics.Crashlytics.Log(JoinEventTimed(eventId, timed));
            }
        }

        public void LogEvent(string eventId, Dictionary<string, object> parameters, bool timed = false)
        {
            if (Fabric.Runtime.Fabric.Initialized)
            {
                Fabric.Crashlytics.Crashlytics.Log(JoinEventTimed(eventId, timed) + "\nParameters:\n" + DictionaryToString(parameters));
            }
        }

        private string JoinEventTimed(string eventId, bool timed)
        {
            // Example: eventId "Purchase" with timed set gives "Purchase,Timed"; with timed unset
            // it gives just "Purchase".
            return string.Format("{0}{1}", eventId, timed ? ",Timed" : string.Empty);
        }

        public void SetUserAttributes(Dictionary<string, object> attributes)
        {
            // Only non-empty string values become Crashlytics keys; values of other types are
            // skipped. No initialization check is made here.
            foreach (var kv in attributes)
            {
                var value = kv.Value as string;
                if (!string.IsNullOrEmpty(value))
                {
                    Fabric.Crashlytics.Crashlytics.SetKeyValue(kv.Key, value);
                }
            }
        }

        public void StartSession(bool isFirstSession)
        {
            // Produces text such as "StartSession,IsFirst:True".
            LogEvent("StartSession,IsFirst:" + isFirstSession);
        }

        public void PauseSession()
        {
            LogEvent("PauseSession");
        }

        public void ResumeSession()
        {
            LogEvent("ResumeSession");
        }

        public void EndSession()
        {
            LogEvent("EndSession");
        }

        public void EndTimedEvent(string eventId)
        {
            // Recorded as an ordinary log line; nothing is timed.
            LogEvent("EndTimedEvent,EventId:" + eventId);
        }

        private string DictionaryToString(Dictionary<string, object> dictionary)
        {
            var builder = new StringBuilder();
            if (dictionary != null)
            {
                foreach (var kv in dictionary)
                {
                    // A null value appends just "key: ".
                    builder.AppendLine(kv.Key + ": " + kv.Value);
                }
            }
            return builder.ToString();
        }
        #endregion
        
        public bool Availiable()
        {
            return true;
        }
    }
} // namespace TelneDor.Services.Analystics
