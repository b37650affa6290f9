using System;
using BestHTTP.SignalR;
using Newtonsoft.Json;
using RaceCentral.Azure.Models;

namespace Bellaria.Azure
{
    /// <summary>
    /// The push link to the backend hub at CurrentServerAddress + "signalr/", opened as the
    /// signed-in player (MobileApp's UserId). State changes and the server's messages arrive on the
    /// main thread: "PlayerUpdated" (the player) raises OnPlayerUpdated, "StatsUpdated" (a
    /// transaction id) raises OnStatsUpdated.
    /// </summary>
    public class SignalR
    {
        private const string HUB_PATH = "signalr/";

        private static SignalR _instance;
        public static SignalR Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SignalR();
                }
                return _instance;
            }
        }

        private Connection connection;

        public static event Action<ConnectionStates> OnConnectionStateChanged;
        public static event Action<Player> OnPlayerUpdated;
        public static event Action<string> OnStatsUpdated;

        public static bool IsConnected
        {
            get { return Instance.connection != null && Instance.connection.State == ConnectionStates.Connected; }
        }

        /// <summary>
        /// Closes the current connection, if any, and opens a new one.
        /// </summary>
        public void Connect(string serverAddress)
        {
            Disconnect();
            connection = new Connection(new Uri(serverAddress + HUB_PATH));
            connection.AddHeader(MobileApp.USER_HEADER, MobileApp.Instance.UserId);
            connection.OnStateChanged += StateChanged;
            connection.On("PlayerUpdated", args => PlayerUpdated(JsonConvert.DeserializeObject<Player>(args[0])));
            connection.On("StatsUpdated", args => StatsUpdated(JsonConvert.DeserializeObject<string>(args[0])));
            connection.Open();
        }

        public void Disconnect()
        {
            if (connection != null)
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Sends the deltas; the server answers with the updated player and OnStatsUpdated(change.Id).
        /// Nothing is sent unless connected.
        /// </summary>
        public void UpdateStats(StatsTransaction change, StatsChangeType type)
        {
            if (connection != null)
            {
                connection.Call("UpdateStats", change, type);
            }
        }

        /// <summary>
        /// Debug: the server puts the player's stats back to the start values.
        /// </summary>
        public void ResetStats()
        {
            if (connection != null)
            {
                connection.Call("ResetStats");
            }
        }

        private static void StateChanged(Connection sender, ConnectionStates oldState, ConnectionStates newState)
        {
            if (OnConnectionStateChanged != null)
            {
                OnConnectionStateChanged(newState);
            }
        }

        private static void PlayerUpdated(Player player)
        {
            if (OnPlayerUpdated != null)
            {
                OnPlayerUpdated(player);
            }
        }

        private static void StatsUpdated(string id)
        {
            if (OnStatsUpdated != null)
            {
                OnStatsUpdated(id);
            }
        }
    }
}
