// Stand-in for BestHTTP's HTTPRequestStates: where a request is in its life.
namespace BestHTTP
{
    public enum HTTPRequestStates
    {
        Initial,
        Processing,
        Finished,
        Error
    }
}
