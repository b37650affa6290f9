using System;
using System.Text;
using BestHTTP;

namespace Bellaria.Azure
{
    /// <summary>
    /// REST client of the backend. Every call goes to CurrentServerAddress + path (+ "?" + query)
    /// through BestHTTP, with a JSON body from Utilities.SerializeObject, and carries the signed-in
    /// player's id in the USER_HEADER header once UserId is set. The callback runs on the main
    /// thread with Utilities.DeserializeObject's Result.
    /// </summary>
    public class MobileApp
    {
        /// <summary>
        /// The header the backend reads the signed-in player from.
        /// </summary>
        public const string USER_HEADER = "X-Player-Id";

        private static MobileApp _instance;
        public static MobileApp Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MobileApp();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The backend's base address, ending in "/"; from RACECENTRAL_SERVER when set, else the
        /// loopback default (also when set to null). Read at every call, so a change takes effect
        /// with the next one.
        /// </summary>
        public static string CurrentServerAddress
        {
            get
            {
                if (currentServerAddress == null)
                {
                    return "http://127.0.0.1:5080/";
                }
                return currentServerAddress;
            }
            set { currentServerAddress = value; }
        }

        private static string currentServerAddress = Environment.GetEnvironmentVariable("RACECENTRAL_SERVER");

        /// <summary>
        /// True while the last call reached the backend, false before any and after a call that
        /// got no answer.
        /// </summary>
        public static bool IsMobileAppConnected { get; private set; }

        public static string VersionString
        {
            get { return "v" + Utilities.GenerateDeviceInfo().ClientVersion; }
        }

        /// <summary>
        /// The signed-in player's id, set by the login; null sends no identity.
        /// </summary>
        public string UserId { get; set; }

        public void Get<T>(string apiPath, string query, Action<Result<T>> callback)
        {
            Send(HTTPMethods.Get, apiPath + "?" + query, null, callback);
        }

        public void Get<T>(string apiPath, Action<Result<T>> callback)
        {
            Send(HTTPMethods.Get, apiPath, null, callback);
        }

        /// <summary>
        /// callback may be null.
        /// </summary>
        public void Post<TReq, TRes>(string apiPath, TReq body, Action<Result<TRes>> callback)
        {
            Send(HTTPMethods.Post, apiPath, Utilities.SerializeObject(body), callback);
        }

        /// <summary>
        /// Fire and forget: the answer is dropped.
        /// </summary>
        public void Post<TReq>(string apiPath, TReq body)
        {
            Send<object>(HTTPMethods.Post, apiPath, Utilities.SerializeObject(body), null);
        }

        private void Send<T>(HTTPMethods method, string pathAndQuery, string json, Action<Result<T>> callback)
        {
            Uri uri = new Uri(CurrentServerAddress + pathAndQuery);
            HTTPRequest request = new HTTPRequest(uri, method, (req, resp) =>
            {
                IsMobileAppConnected = resp != null;
                if (callback != null)
                {
                    callback(Utilities.DeserializeObject<T>(resp));
                }
            });
            if (json != null)
            {
                request.RawData = Encoding.UTF8.GetBytes(json);
                request.AddHeader("Content-Type", "application/json");
            }
            if (!string.IsNullOrEmpty(UserId))
            {
                request.AddHeader(USER_HEADER, UserId);
            }
            request.Send();
        }
    }
}
