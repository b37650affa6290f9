// Stand-in for Unity Analytics (UnityEngine.Analytics). Nothing is sent: each custom event is
// kept, in the order sent, until the world is reset.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        // The name and data of each CustomEvent call.
        public static List<KeyValuePair<string, IDictionary<string, object>>> Events { get; } = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
        }

        internal static void Clear() { Events.Clear(); }
    }
}
