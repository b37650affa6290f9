using System.Collections.Generic;
using UnityEngine.Analytics;

namespace Bellaria.AnalyticsSystem
{
    /// <summary>
    /// Game analytics, sent through the engine's analytics as custom events.
    /// </summary>
    public static class CustomAnalyticEvents
    {
        /// <summary>
        /// One custom event with one value, for example ("AdvertisementEvent", "video_play_supersonic", "available").
        /// </summary>
        public static void SendCustomData(string eventName, string key, string value)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data[key] = value;
            Analytics.CustomEvent(eventName, data);
        }

        public static void SendUserAtributes(string gender, string birthday)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["gender"] = gender;
            data["birthday"] = birthday;
            Analytics.CustomEvent("UserAttributes", data);
        }
    }
}
