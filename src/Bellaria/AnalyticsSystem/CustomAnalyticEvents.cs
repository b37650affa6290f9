using System.Collections.Generic;
using UnityEngine;

namespace Bellaria.AnalyticsSystem
{
    /// <summary>
    /// Game analytics. There is no analytics backend here: each event is logged and kept in Sent,
    /// in the order it was sent, as "event: key=value".
    /// </summary>
    public static class CustomAnalyticEvents
    {
        public static readonly List<string> Sent = new List<string>();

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
            Sent.Add(line);
            Debug.Log("Analytics " + line);
        }
    }
}
