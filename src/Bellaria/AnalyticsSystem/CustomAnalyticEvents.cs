using UnityEngine;

namespace Bellaria.AnalyticsSystem
{
    /// <summary>
    /// Game analytics. There is no analytics backend here, so each event is logged as
    /// "event: key=value".
    /// </summary>
    public static class CustomAnalyticEvents
    {
        public static void SendCustomData(string eventName, string key, string value)
        {
            Send(eventName + ": " + key + "=" + value);
        }

        public static void SendUserAtributes(string gender, string birthday)
        {
            Send("UserAttributes: gender=" + gender + ", birthday=" + birthday);
        }

        private static void Send(string line)
        {
            Debug.Log("Analytics " + line);
        }
    }
}
