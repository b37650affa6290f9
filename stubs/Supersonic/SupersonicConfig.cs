// Stand-in for the Supersonic ads SDK's SupersonicConfig: the client-side callbacks switch.
public class SupersonicConfig
{
    public static readonly SupersonicConfig Instance = new SupersonicConfig();

    internal bool ClientSideCallbacks { get; private set; }

    // When true, availability changes are raised through SupersonicEvents.onVideoAvailabilityChangedEvent.
    public void setClientSideCallbacks(bool enabled) { ClientSideCallbacks = enabled; }
}
