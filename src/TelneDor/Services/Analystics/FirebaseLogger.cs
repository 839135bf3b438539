/*
 * Sends analytics events to Firebase, turning each parameter value into a string. Availiable
 * starts an asynchronous dependency check and returns true at once; LogEvent drops events until
 * that check has finished with an available status.
 */
using System.Collections.Generic;
using UnityEngine;
using Firebase;
using Firebase.Analytics;
using TelneDor.Services.Analystics.Interface;

namespace TelneDor.Services.Analystics
{
    public class FirebaseLogger : IAnalysticsLogger
    {
        private bool _availiable;

        public bool Availiable()
        {
            FirebaseApp.CheckDependenciesAsync().ContinueWith(t =>
            {
                // Set from the task continuation, so it stays false until Firebase reports its
                // dependencies.
                _availiable = t.Result == DependencyStatus.Available;
            });
            return true;
        }


        public void LogEvent(string eventId, Dictionary<string, object> parameters = null, bool timed = false)
        {
            if (!_availiable) return;

            if (parameters == null)
            {
                FirebaseAnalytics.LogEvent(eventId);
            }
            else
            {
                FirebaseAnalytics.LogEvent(eventId, DictionaryToParamters(parameters));
            }
        }

        private Parameter[] DictionaryToParamters(Dictionary<string, object> parameters)
        {
            if (parameters == null) return null;

            var result = new List<Parameter>();
            foreach (var pair in parameters)
            {
                // Every value is sent as its ToString text, so numbers arrive in Firebase as
                // strings.
                result.Add(new Parameter(pair.Key, pair.Value.ToString()));
            }

            return result.ToArray();
        }
    }
}
