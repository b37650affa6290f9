// Stand-in for BestHTTP's HTTPMethods: the request methods the backend transport uses.
namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Post
    }
}
