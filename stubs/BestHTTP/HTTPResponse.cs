// Stand-in for BestHTTP's HTTPResponse: the status and body of an answered request.
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        public HTTPResponse(int statusCode, byte[] data)
        {
            StatusCode = statusCode;
            Data = data;
        }

        public int StatusCode { get; private set; }

        /// <summary>
        /// True for the 2xx status codes.
        /// </summary>
        public bool IsSuccess
        {
            get { return StatusCode >= 200 && StatusCode < 300; }
        }

        public byte[] Data { get; private set; }

        public string DataAsText
        {
            get { return Data == null ? null : Encoding.UTF8.GetString(Data); }
        }
    }
}
