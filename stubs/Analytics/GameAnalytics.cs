// Stands in for the GameAnalytics SDK (namespace GameAnalyticsSDK) as AnalyticsManager calls it: events
// are not sent anywhere; each one is kept in GameAnalytics.Events, in order, and written to the log.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GA_Progression
    {
        public enum GAProgressionStatus { Undefined = 0, GAProgressionStatusStart = 1, GAProgressionStatusComplete = 2, GAProgressionStatusFail = 3 }
    }

    public static class GameAnalytics
    {
        /// <summary>A recorded event: its kind ("design" or "progression") and its id, parts joined by ':'.</summary>
        public struct Record
        {
            public string kind;
            public string id;
            public float? value;
            public override string ToString() => kind + " " + id + (value.HasValue ? " = " + value.Value : "");
        }

        static readonly List<Record> events = new List<Record>();
        public static IReadOnlyList<Record> Events => events;

        /// <summary>
        /// Design event ids are recorded as given, with no check of their form or length, whereas
        /// the GameAnalytics SDK validates an event id and drops the event when the check fails.
        /// </summary>
        public static void NewDesignEvent(string eventName) => Add(new Record { kind = "design", id = eventName });
        public static void NewDesignEvent(string eventName, float eventValue) => Add(new Record { kind = "design", id = eventName, value = eventValue });

        public static void NewProgressionEvent(GA_Progression.GAProgressionStatus progressionStatus, string progression01) =>
            NewProgressionEvent(progressionStatus, progression01, null, null);
        public static void NewProgressionEvent(GA_Progression.GAProgressionStatus progressionStatus, string progression01, string progression02) =>
            NewProgressionEvent(progressionStatus, progression01, progression02, null);
        public static void NewProgressionEvent(GA_Progression.GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
        {
            string id = Status(progressionStatus) + ":" + progression01;
            if (!string.IsNullOrEmpty(progression02)) id += ":" + progression02;
            if (!string.IsNullOrEmpty(progression03)) id += ":" + progression03;
            Add(new Record { kind = "progression", id = id });
        }

        static string Status(GA_Progression.GAProgressionStatus s)
        {
            switch (s)
            {
                case GA_Progression.GAProgressionStatus.GAProgressionStatusStart: return "Start";
                case GA_Progression.GAProgressionStatus.GAProgressionStatusComplete: return "Complete";
                case GA_Progression.GAProgressionStatus.GAProgressionStatusFail: return "Fail";
                default: return "Undefined";
            }
        }

        static void Add(Record r)
        {
            events.Add(r);
            Debug.Log("GameAnalytics: " + r);
        }
    }
}
