// Stand-in for the RaceCentral backend: an HttpListener on loopback answering the game's REST paths
// from the routes the *Routes classes register, and the SignalR hub under "signalr/".
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Server
    {
        /// <summary>
        /// The header that carries the signed-in player's id on every call after the login.
        /// </summary>
        public const string PLAYER_HEADER = "X-Player-Id";

        private readonly HttpListener listener = new HttpListener();
        private readonly int port;
        private readonly Dictionary<string, Func<ApiRequest, object>> routes = new Dictionary<string, Func<ApiRequest, object>>();

        /// <summary>
        /// Handlers run one at a time under this lock, so they share Store without further care.
        /// </summary>
        internal readonly object Gate = new object();

        private Server(int port)
        {
            this.port = port;
            Store = new Store();
            Hub = new Hub(this);
            PlayerRoutes.Register(this);
            ProfileRoutes.Register(this);
            VehicleRoutes.Register(this);
            MapRoutes.Register(this);
            GhostRoutes.Register(this);
            TourRoutes.Register(this);
            HighscoreRoutes.Register(this);
            LeagueRoutes.Register(this);
            CupRoutes.Register(this);
            EventRoutes.Register(this);
            DataRoutes.Register(this);
            MailboxRoutes.Register(this);
            TeamRoutes.Register(this);
        }

        public string Address
        {
            get { return "http://127.0.0.1:" + port + "/"; }
        }

        public Store Store { get; private set; }

        public Hub Hub { get; private set; }

        /// <summary>
        /// Gets one line per answered request when set: the status, the method, the path with the
        /// decoded query, and the body.
        /// </summary>
        public Action<string> Log { get; set; }

        /// <summary>
        /// Starts a server with fresh data on 127.0.0.1:port.
        /// </summary>
        public static Server Start(int port)
        {
            Server server = new Server(port);
            server.listener.Prefixes.Add(server.Address);
            server.listener.Start();
            Task.Run(server.Listen);
            return server;
        }

        /// <summary>
        /// A loopback port that was free a moment ago.
        /// </summary>
        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Stop()
        {
            listener.Close();
        }

        /// <summary>
        /// Adds a route. The path is written without slashes at its ends ("player/login"); the
        /// request's path is matched the same way, case-insensitive. A handler returns the object
        /// to send as JSON (a Task of one to answer later, outside the lock) or throws ApiException.
        /// </summary>
        public void Map(string method, string path, Func<ApiRequest, object> handler)
        {
            routes.Add(method + " " + path.Trim('/').ToLowerInvariant(), handler);
        }

        private async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        private async Task Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string key = request.HttpMethod + " " + request.Url.AbsolutePath.Trim('/').ToLowerInvariant();
            int status = 200;
            string body;
            string text = "";
            try
            {
                Func<ApiRequest, object> handler;
                if (!routes.TryGetValue(key, out handler))
                {
                    throw new ApiException(404, "No route for " + key + ".");
                }
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    text = await reader.ReadToEndAsync();
                }
                Task<object> later;
                lock (Gate)
                {
                    ApiRequest apiRequest = new ApiRequest
                    {
                        Query = request.QueryString,
                        Body = string.IsNullOrWhiteSpace(text) ? null : JToken.Parse(text),
                        Player = Store.FindPlayer(request.Headers[PLAYER_HEADER])
                    };
                    object result = handler(apiRequest);
                    later = result as Task<object>;
                    body = later == null ? JsonConvert.SerializeObject(result) : null;
                }
                if (later != null)
                {
                    body = JsonConvert.SerializeObject(await later);
                }
            }
            catch (ApiException ex)
            {
                status = ex.StatusCode;
                body = ex.Message;
            }
            catch (Exception ex)
            {
                status = 500;
                body = ex.Message;
            }

            if (Log != null)
            {
                Log((status + " " + key + Uri.UnescapeDataString(request.Url.Query) + " " + text).TrimEnd());
            }
            try
            {
                byte[] data = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = status == 200 ? "application/json" : "text/plain";
                context.Response.ContentLength64 = data.Length;
                await context.Response.OutputStream.WriteAsync(data, 0, data.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client or the listener went away before the answer.
            }
        }
    }
}
