// Stand-in for BestHTTP.SignalR's ConnectionStates: the life of a hub connection.
namespace BestHTTP.SignalR
{
    public enum ConnectionStates
    {
        Initial,
        Connecting,
        Connected,
        Reconnecting,
        Closed
    }
}
