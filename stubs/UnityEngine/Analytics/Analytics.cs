// Stand-in for UnityEngine.Analytics (Unity Analytics): events are kept in memory for the run; nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    /// <summary>
    /// Unity has more results, such as AnalyticsDisabled; this stub returns only these two.
    /// </summary>
    public enum AnalyticsResult { Ok = 0, InvalidData = 6 }

    public static class AnalyticsEvent
    {
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Sent = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            Sent.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, eventData != null ? new Dictionary<string, object>(eventData) : new Dictionary<string, object>()));
            return AnalyticsResult.Ok;
        }
    }
}
