// Stand-in for the Flurry analytics SDK's Flurry object (SDK not available here): each call is printed
// and recorded in Calls as "Method: name {key=value, ...}".
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Analytics
{
    public class Flurry : MonoSingleton<Flurry>
    {
        public static readonly List<string> Calls = new List<string>();
        public static readonly HashSet<string> OpenTimedEvents = new HashSet<string>();
        public static string UserId { get; private set; }
        public static bool SessionStarted { get; private set; }

        public static void ClearRecords()
        {
            Calls.Clear();
            OpenTimedEvents.Clear();
            UserId = null;
            SessionStarted = false;
        }

        public void LogUserID(string userId)
        {
            UserId = userId;
            Record("LogUserID", userId, null);
        }

        public void StartSession(string iosApiKey, string androidApiKey)
        {
            SessionStarted = true;
            Record("StartSession", Application.platform == RuntimePlatform.IPhonePlayer ? iosApiKey : androidApiKey, null);
        }

        public void LogEvent(string eventName)
        {
            Record("LogEvent", eventName, null);
        }

        public void LogEvent(string eventName, Dictionary<string, string> parameters)
        {
            Record("LogEvent", eventName, parameters);
        }

        public void BeginLogEvent(string eventName)
        {
            BeginLogEvent(eventName, null);
        }

        public void BeginLogEvent(string eventName, Dictionary<string, string> parameters)
        {
            OpenTimedEvents.Add(eventName);
            Record("BeginLogEvent", eventName, parameters);
        }

        public void EndLogEvent(string eventName)
        {
            EndLogEvent(eventName, null);
        }

        public void EndLogEvent(string eventName, Dictionary<string, string> parameters)
        {
            OpenTimedEvents.Remove(eventName);
            Record("EndLogEvent", eventName, parameters);
        }

        static void Record(string method, string name, Dictionary<string, string> parameters)
        {
            string call = method + ": " + name;
            if (parameters != null && parameters.Count > 0)
                call += " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
            Calls.Add(call);
            Debug.Log("[Flurry] " + call);
        }
    }
}
