// Part of the RaceCentral backend stand-in: the SignalR hub. A client opens a connection with
// "signalr/connect" (as the player of its identity header), calls hub methods with "signalr/send"
// ({"M": method, "A": [arguments]}), long-polls "signalr/poll" for the server's messages (an array
// of the same shape) and leaves with "signalr/disconnect".
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Hub
    {
        private static readonly string[] STATS = { "Coins", "Tickets", "Experience", "LeaguePoints" };

        /// <summary>
        /// How long a poll waits for a message before it answers an empty array.
        /// </summary>
        private static readonly TimeSpan POLL_WAIT = TimeSpan.FromSeconds(20);

        private class HubConnection
        {
            public string PlayerId;
            public List<JObject> Pending = new List<JObject>();
            public TaskCompletionSource<bool> Waiter;
        }

        private readonly Server server;
        private readonly Dictionary<string, HubConnection> connections = new Dictionary<string, HubConnection>();
        private readonly Dictionary<string, Action<JObject, JArray>> methods = new Dictionary<string, Action<JObject, JArray>>();

        public Hub(Server server)
        {
            this.server = server;
            server.Map("POST", "signalr/connect", Connect);
            server.Map("GET", "signalr/poll", Poll);
            server.Map("POST", "signalr/send", Receive);
            server.Map("POST", "signalr/disconnect", Disconnect);

            methods["UpdateStats"] = UpdateStats;
            methods["ResetStats"] = ResetStats;
        }

        /// <summary>
        /// Queues a message for every open connection of the player.
        /// </summary>
        public void Send(string playerId, string method, params object[] args)
        {
            JObject message = new JObject { ["M"] = method, ["A"] = JArray.FromObject(args) };
            foreach (HubConnection connection in connections.Values)
            {
                if (connection.PlayerId == playerId)
                {
                    connection.Pending.Add(message);
                    if (connection.Waiter != null)
                    {
                        connection.Waiter.TrySetResult(true);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the change's stats (Coins, Tickets, Experience, LeaguePoints; a missing one is 0)
        /// to the player and pushes the player ("PlayerUpdated").
        /// </summary>
        public void Credit(JObject player, JObject change)
        {
            foreach (string stat in STATS)
            {
                player[stat] = (int)player[stat] + (int)(change[stat] ?? 0);
            }
            Send((string)player["Id"], "PlayerUpdated", player);
        }

        private object Connect(ApiRequest request)
        {
            string id = Guid.NewGuid().ToString();
            connections[id] = new HubConnection { PlayerId = (string)request.RequirePlayer()["Id"] };
            return new JObject { ["ConnectionId"] = id };
        }

        private object Disconnect(ApiRequest request)
        {
            HubConnection connection = Find(request);
            connections.Remove(request.Require("connectionId"));
            if (connection.Waiter != null)
            {
                connection.Waiter.TrySetResult(true);
            }
            return true;
        }

        /// <summary>
        /// Answers the waiting messages at once, or the first ones that arrive within POLL_WAIT.
        /// </summary>
        private object Poll(ApiRequest request)
        {
            HubConnection connection = Find(request);
            if (connection.Pending.Count > 0)
            {
                return Task.FromResult<object>(Take(connection));
            }
            connection.Waiter = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            return Wait(connection, connection.Waiter.Task);
        }

        private async Task<object> Wait(HubConnection connection, Task arrived)
        {
            await Task.WhenAny(arrived, Task.Delay(POLL_WAIT));
            lock (server.Gate)
            {
                connection.Waiter = null;
                return Take(connection);
            }
        }

        private static JArray Take(HubConnection connection)
        {
            JArray messages = new JArray(connection.Pending);
            connection.Pending.Clear();
            return messages;
        }

        private object Receive(ApiRequest request)
        {
            HubConnection connection = Find(request);
            string method = (string)request.Body["M"];
            Action<JObject, JArray> hubMethod;
            if (!methods.TryGetValue(method, out hubMethod))
            {
                throw new ApiException(404, "No hub method " + method + ".");
            }
            hubMethod(server.Store.FindPlayer(connection.PlayerId), (JArray)request.Body["A"]);
            return true;
        }

        private HubConnection Find(ApiRequest request)
        {
            HubConnection connection;
            if (!connections.TryGetValue(request.Require("connectionId"), out connection))
            {
                throw new ApiException(404, "Unknown connection.");
            }
            return connection;
        }

        /// <summary>
        /// Arguments: the StatsTransaction and its StatsChangeType. The deltas are credited to the
        /// stored player, followed by the confirmation with the transaction's id ("StatsUpdated").
        /// </summary>
        private void UpdateStats(JObject player, JArray args)
        {
            JObject transaction = (JObject)args[0];
            server.Store.StatsChanges.Add(new JObject { ["PlayerId"] = player["Id"], ["Transaction"] = transaction, ["ChangeType"] = args[1] });
            Credit(player, transaction);
            Send((string)player["Id"], "StatsUpdated", (string)transaction["Id"]);
        }

        /// <summary>
        /// Puts the player's stats back to the start values and pushes the player.
        /// </summary>
        private void ResetStats(JObject player, JArray args)
        {
            server.Store.ResetStats(player);
            Send((string)player["Id"], "PlayerUpdated", player);
        }
    }
}
