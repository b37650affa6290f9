// Stand-in for BestHTTP.SignalR's Connection: a link to the backend stand-in's hub over plain
// HTTP. "connect" opens it, a long-poll GET of "poll" fetches the server's messages, "send" calls a
// hub method and "disconnect" closes it, each under the connection's address. A failed request
// moves it to Reconnecting; a failed reconnect closes it. State changes and messages are delivered
// on the main thread through PlayerLoop.QueueOnMainThread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP.SignalR
{
    public delegate void OnStateChangedDelegate(Connection connection, ConnectionStates oldState, ConnectionStates newState);

    /// <summary>
    /// A hub method the server called; each argument is its JSON text.
    /// </summary>
    public delegate void OnMethodCallDelegate(string[] arguments);

    public class Connection
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };

        /// <summary>
        /// Milliseconds waited before the one reconnect attempt.
        /// </summary>
        private const int RECONNECT_DELAY = 500;

        private readonly string address;
        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        private readonly Dictionary<string, OnMethodCallDelegate> methods = new Dictionary<string, OnMethodCallDelegate>();
        private CancellationTokenSource openToken;
        private CancellationTokenSource pollToken;
        private string connectionId;
        private int closed;

        public Connection(Uri serverUri)
        {
            address = serverUri.ToString();
            State = ConnectionStates.Initial;
        }

        /// <summary>
        /// Changes on the main thread, together with OnStateChanged.
        /// </summary>
        public ConnectionStates State { get; private set; }

        public event OnStateChangedDelegate OnStateChanged;

        /// <summary>
        /// Sent with every request of this connection.
        /// </summary>
        public void AddHeader(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>
        /// Registers the handler of a method the server calls.
        /// </summary>
        public void On(string method, OnMethodCallDelegate handler)
        {
            methods[method] = handler;
        }

        /// <summary>
        /// A connection opens once; a closed one is replaced by a new Connection.
        /// </summary>
        public void Open()
        {
            openToken = new CancellationTokenSource();
            CancellationToken token = openToken.Token;
            SetState(ConnectionStates.Connecting, token);
            Task.Run(() => Run(token));
        }

        /// <summary>
        /// Stops polling and tells the server. Called on the main thread, it moves State to Closed
        /// at once; OnStateChanged follows in the next frame.
        /// </summary>
        public void Close()
        {
            if (!MarkClosed())
            {
                return;
            }
            openToken.Cancel();
            string id = connectionId;
            if (id != null)
            {
                Task.Run(() => Request(HttpMethod.Post, "disconnect?connectionId=" + id, null, CancellationToken.None)).ContinueWith(t => t.Exception);
            }
            ConnectionStates oldState = State;
            State = ConnectionStates.Closed;
            PlayerLoop.QueueOnMainThread(() => RaiseStateChanged(oldState, ConnectionStates.Closed));
        }

        /// <summary>
        /// Calls a hub method on the server; nothing is sent unless connected. A failed call makes
        /// the connection reconnect.
        /// </summary>
        public void Call(string method, params object[] args)
        {
            string id = connectionId;
            if (closed == 1 || id == null)
            {
                return;
            }
            string body = JsonSerializer.Serialize(new Dictionary<string, object> { { "M", method }, { "A", args } }, jsonOptions);
            Task.Run(async () =>
            {
                try
                {
                    await Request(HttpMethod.Post, "send?connectionId=" + id, body, CancellationToken.None);
                }
                catch (Exception)
                {
                    CancellationTokenSource poll = pollToken;
                    if (poll != null)
                    {
                        poll.Cancel();
                    }
                }
            });
        }

        private async Task Run(CancellationToken token)
        {
            bool reconnecting = false;
            while (!token.IsCancellationRequested)
            {
                try
                {
                    if (connectionId == null)
                    {
                        string answer = await Request(HttpMethod.Post, "connect", null, token);
                        connectionId = JsonDocument.Parse(answer).RootElement.GetProperty("ConnectionId").GetString();
                        reconnecting = false;
                        SetState(ConnectionStates.Connected, token);
                    }
                    pollToken = CancellationTokenSource.CreateLinkedTokenSource(token);
                    Deliver(await Request(HttpMethod.Get, "poll?connectionId=" + connectionId, null, pollToken.Token), token);
                }
                catch (Exception)
                {
                    connectionId = null;
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    if (reconnecting)
                    {
                        if (MarkClosed())
                        {
                            SetState(ConnectionStates.Closed, CancellationToken.None);
                        }
                        return;
                    }
                    reconnecting = true;
                    SetState(ConnectionStates.Reconnecting, token);
                    await Task.Delay(RECONNECT_DELAY);
                }
            }
        }

        private async Task<string> Request(HttpMethod method, string path, string body, CancellationToken token)
        {
            HttpRequestMessage message = new HttpRequestMessage(method, address + path);
            if (body != null)
            {
                message.Content = new StringContent(body, Encoding.UTF8, "application/json");
            }
            foreach (KeyValuePair<string, string> header in headers)
            {
                message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            using (HttpResponseMessage answer = await client.SendAsync(message, token))
            {
                answer.EnsureSuccessStatusCode();
                return await answer.Content.ReadAsStringAsync(token);
            }
        }

        /// <summary>
        /// The poll answer is an array of {"M": method, "A": [arguments]}.
        /// </summary>
        private void Deliver(string messages, CancellationToken token)
        {
            foreach (JsonElement message in JsonDocument.Parse(messages).RootElement.EnumerateArray())
            {
                string method = message.GetProperty("M").GetString();
                List<string> arguments = new List<string>();
                foreach (JsonElement argument in message.GetProperty("A").EnumerateArray())
                {
                    arguments.Add(argument.GetRawText());
                }
                PlayerLoop.QueueOnMainThread(() =>
                {
                    OnMethodCallDelegate handler;
                    if (!token.IsCancellationRequested && methods.TryGetValue(method, out handler))
                    {
                        handler(arguments.ToArray());
                    }
                });
            }
        }

        /// <summary>
        /// True for the one caller that closes the connection.
        /// </summary>
        private bool MarkClosed()
        {
            return Interlocked.Exchange(ref closed, 1) == 0;
        }

        /// <summary>
        /// The change is dropped when the token is cancelled before the main thread reaches it, so
        /// nothing of a closed connection's run follows its Closed.
        /// </summary>
        private void SetState(ConnectionStates newState, CancellationToken token)
        {
            PlayerLoop.QueueOnMainThread(() =>
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }
                ConnectionStates oldState = State;
                State = newState;
                RaiseStateChanged(oldState, newState);
            });
        }

        private void RaiseStateChanged(ConnectionStates oldState, ConnectionStates newState)
        {
            if (OnStateChanged != null)
            {
                OnStateChanged(this, oldState, newState);
            }
        }
    }
}
