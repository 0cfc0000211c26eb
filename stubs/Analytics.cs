// Stand-in for the GameAnalytics and Mixpanel analytics SDKs: events are recorded in memory, nothing is sent.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        /// <summary>Every design event, in order.</summary>
        public static readonly List<KeyValuePair<string, float>> DesignEvents = new List<KeyValuePair<string, float>>();

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            DesignEvents.Add(new KeyValuePair<string, float>(eventName, eventValue));
        }
    }
}

namespace mixpanel
{
    /// <summary>Event properties.</summary>
    public class Value
    {
        public readonly Dictionary<string, object> Properties = new Dictionary<string, object>();
        public object this[string key] { get => Properties[key]; set => Properties[key] = value; }
    }

    public static class Mixpanel
    {
        /// <summary>Every tracked event with its properties, in order.</summary>
        public static readonly List<KeyValuePair<string, Value>> Tracked = new List<KeyValuePair<string, Value>>();

        public static void Track(string eventName, Value properties)
        {
            Tracked.Add(new KeyValuePair<string, Value>(eventName, properties));
        }
    }
}
