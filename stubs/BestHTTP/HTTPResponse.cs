// Stand-in for BestHTTP's HTTPResponse: whether an answered request succeeded, and its body.
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        public HTTPResponse(int statusCode, byte[] data)
        {
            IsSuccess = statusCode >= 200 && statusCode < 300;
            Data = data;
        }

        /// <summary>
        /// True for the 2xx status codes.
        /// </summary>
        public bool IsSuccess { get; private set; }

        public byte[] Data { get; private set; }

        public string DataAsText
        {
            get { return Data == null ? null : Encoding.UTF8.GetString(Data); }
        }
    }
}
