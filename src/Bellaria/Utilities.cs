/*
 * Static helpers for the client's backend calls: device and locale information, JSON conversion
 * between request objects and Azure.Result wrappers around HTTP responses, comma-separated string
 * conversion and a short duration formatter. The helpers share no state, and each works only on
 * its arguments or on Unity's SystemInfo.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Bellaria.System;
using UnityEngine;
using Newtonsoft.Json;
using BestHTTP;

namespace Bellaria
{
    public class Utilities
    {

        public static string GetPlatform()
        {
            return "android";
        }

        public static string GetCountryCode(SystemLanguage language)
        {
            String culture = language.ToString();
            // Keeps the first three letters of the enum name, e.g. SystemLanguage.English gives
            // "eng".
            culture = culture.Substring(0, 3).ToLower();
            return culture;
        }

        public static DeviceInfo GenerateDeviceInfo()
        {
            // Hardware fields come from Unity's SystemInfo; the version and id are fixed literals.
            return new DeviceInfo
            {
                ClientVersion = "1.0.0",
                UniqueId = "provide",
                GraphicsMemory = SystemInfo.graphicsMemorySize,
                GraphicsDeviceName = SystemInfo.graphicsDeviceName,
                SystemMemory = SystemInfo.systemMemorySize,
                Manufacturer = SystemInfo.deviceName,
                Model = SystemInfo.deviceModel
            };
        }

        public static string GenerateId()
        {
            return Guid.NewGuid().ToString();
        }
        internal static string SerializeObject<X>(X requestData)
        {
            // Compact JSON with null properties omitted, so unset optional fields are not sent.
            return JsonConvert.SerializeObject(requestData, Formatting.None,
                    new JsonSerializerSettings {NullValueHandling = NullValueHandling.Ignore});
        }
        /// <summary>
        /// Never returns null. A successful response is parsed into T, a failed one becomes an
        /// error result carrying the body text, and a missing response becomes an error result. A
        /// body that is not valid JSON for T throws from JsonConvert and is not caught here.
        /// </summary>
        internal static Azure.Result<T> DeserializeObject<T>(HTTPResponse httpResponse)
        {
            Azure.Result<T> result;

            if (httpResponse != null && httpResponse.IsSuccess)
            {
                T myObject = JsonConvert.DeserializeObject<T>(httpResponse.DataAsText);

                result = new Azure.Result<T>(myObject);
            }
            else if (httpResponse != null)
            {
                Debug.Log("Response not succesful: " + httpResponse.Data);
                result = new Azure.Result<T>(new Exception(httpResponse.DataAsText));
            }
            else
            {
                result = new Azure.Result<T>(new Exception("FATAL: HTTPResponse was null!"));
            }
            
            return result;
        }

        public static string GetCommaSeparatedFromArray(String[] array)
        {
            // A null array gives an empty string instead of throwing.
            if (array == null)
                return string.Empty;
            return string.Join(",", array);
        }

        public static String[] GetListFromCommaSeparated(string commaSeparated)
        {
            char[] splitChar = { ',' };

            return StringSplitter(commaSeparated, splitChar);
        }

        public static T[] GetArrayFromCommaSeparated<T>(string commaSeparated, char separator = ',')
        {
            List<T> values = new List<T>();

            char[] splitChar = { separator };

            // An empty input splits into one empty item, which ChangeType cannot turn into a
            // number, so it throws; a null input throws in Split.
            string[] items = StringSplitter(commaSeparated, splitChar).ToArray();

            foreach (String item in items)
            {
                // The invariant number format makes "1.5,2" parse to 1.5 and 2 as floats whatever
                // the device locale.
                values.Add((T) Convert.ChangeType(item, typeof (T),
                    CultureInfo.InvariantCulture.NumberFormat));
            }

            return values.ToArray();
        }

        public static String[] StringSplitter(string textToSplit, char[] splitter)
        {
            return textToSplit.Split(splitter);
        }

        public static String GetTimeFormat(TimeSpan time, int maxItems = 2)
        {
            StringBuilder sb = new StringBuilder();

            int i = 0;

            // Days and hours are written whenever present; maxItems limits only minutes and
            // seconds. E.g. 1 day 3 hours 20 minutes gives "1d 3h ", while 90 seconds gives "1m
            // 30s".
            if ((int) time.TotalDays > 0)
            {
                sb.Append(time.Days + "d ");
                i++;
            }
                
            // TotalHours counts the days too, so an exact day still writes an hour part: one day
            // gives "1d 0h ".
            if ((int) time.TotalHours > 0)
            {
                sb.Append(time.Hours + "h ");
                i++;
            }
                
            if ((int) time.TotalMinutes > 0 && i < maxItems)
            {
                sb.Append(time.Minutes + "m ");
                i++;
            }
                
            if ((int) time.TotalSeconds > 0 && i < maxItems)
            {
                sb.Append(time.Seconds + "s");
                i++;
            }

            // A span under one second gives an empty string.
            return sb.ToString();
        }
    }
}
