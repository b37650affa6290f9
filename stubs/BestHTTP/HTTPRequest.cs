// Stand-in for BestHTTP's HTTPRequest: real HTTP through System.Net.Http on a worker thread; the
// callback is queued to run on the main thread at the start of the next frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest req, HTTPResponse resp);

    public class HTTPRequest
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        private readonly Uri uri;
        private readonly HTTPMethods method;
        private readonly OnRequestFinishedDelegate callback;

        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            this.method = method;
            this.callback = callback;
        }

        /// <summary>
        /// The body sent with the request; null sends none.
        /// </summary>
        public byte[] RawData { get; set; }

        public void AddHeader(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>
        /// Sends on a worker. The callback gets the response, or null when no answer came back.
        /// </summary>
        public void Send()
        {
            Task.Run(Run);
        }

        private async Task Run()
        {
            HTTPResponse response = null;
            try
            {
                HttpRequestMessage message = new HttpRequestMessage(method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, uri);
                if (RawData != null)
                {
                    message.Content = new ByteArrayContent(RawData);
                }
                foreach (KeyValuePair<string, string> header in headers)
                {
                    if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                    {
                        message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                using (HttpResponseMessage answer = await client.SendAsync(message))
                {
                    response = new HTTPResponse((int)answer.StatusCode, await answer.Content.ReadAsByteArrayAsync());
                }
            }
            catch (Exception)
            {
                // No answer: the callback gets null.
            }
            PlayerLoop.QueueOnMainThread(() => callback(this, response));
        }
    }
}
