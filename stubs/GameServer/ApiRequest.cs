// Part of the RaceCentral backend stand-in: one request as a route handler sees it.
using System;
using System.Collections.Specialized;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Thrown by a handler to answer with an error status and the message as the body.
    /// </summary>
    public class ApiException : Exception
    {
        public ApiException(int statusCode, string message) : base(message)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; private set; }
    }

    public class ApiRequest
    {
        /// <summary>
        /// The query values, already decoded.
        /// </summary>
        public NameValueCollection Query { get; set; }

        /// <summary>
        /// The JSON body, or null when none was sent.
        /// </summary>
        public JToken Body { get; set; }

        /// <summary>
        /// The signed-in player named by the identity header, or null.
        /// </summary>
        public JObject Player { get; set; }

        /// <summary>
        /// The signed-in player; answers 401 when the call carries none.
        /// </summary>
        public JObject RequirePlayer()
        {
            if (Player == null)
            {
                throw new ApiException(401, "No signed-in player.");
            }
            return Player;
        }

        /// <summary>
        /// A query value that must be present; answers 400 when it is missing.
        /// </summary>
        public string Require(string key)
        {
            string value = Query[key];
            if (value == null)
            {
                throw new ApiException(400, "Missing query value " + key + ".");
            }
            return value;
        }
    }
}
