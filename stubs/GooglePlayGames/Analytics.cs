// Stand-in for Unity Analytics (UnityEngine.Analytics): keeps each custom event with its name and
// values in memory (Analytics.StandInEvents) for tests to read; sends nothing.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
    }

    public static class Analytics
    {
        // Stand-in only: one recorded custom event.
        public class StandInEvent
        {
            public string name;
            public Dictionary<string, object> values;
        }

        // Stand-in only: every custom event sent, in order.
        public static List<StandInEvent> StandInEvents = new List<StandInEvent>();

        static Analytics()
        {
            Engine.ResetStatics += () => StandInEvents = new List<StandInEvent>();
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            StandInEvents.Add(new StandInEvent
            {
                name = customEventName,
                values = eventData != null ? new Dictionary<string, object>(eventData) : new Dictionary<string, object>(),
            });
            return AnalyticsResult.Ok;
        }
    }
}
