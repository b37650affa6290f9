// Stand-in for the Supersonic ads SDK's SupersonicEvents (the rewarded-video events) and the
// SupersonicError / SupersonicPlacement objects passed to their handlers. Raised by Supersonic.Agent.
using System;

public static class SupersonicEvents
{
    public static event Action onRewardedVideoInitSuccessEvent;
    public static event Action<SupersonicError> onRewardedVideoInitFailEvent;
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onVideoAvailabilityChangedEvent;
    public static event Action onVideoStartEvent;
    public static event Action onVideoEndEvent;

    internal static void RaiseInitSuccess() { onRewardedVideoInitSuccessEvent?.Invoke(); }
    internal static void RaiseInitFail(SupersonicError error) { onRewardedVideoInitFailEvent?.Invoke(error); }
    internal static void RaiseAdOpened() { onRewardedVideoAdOpenedEvent?.Invoke(); }
    internal static void RaiseRewarded(SupersonicPlacement placement) { onRewardedVideoAdRewardedEvent?.Invoke(placement); }
    internal static void RaiseAdClosed() { onRewardedVideoAdClosedEvent?.Invoke(); }
    internal static void RaiseAvailabilityChanged(bool available) { onVideoAvailabilityChangedEvent?.Invoke(available); }
    internal static void RaiseVideoStart() { onVideoStartEvent?.Invoke(); }
    internal static void RaiseVideoEnd() { onVideoEndEvent?.Invoke(); }
}

// The error and placement objects are only passed to the game's handlers, which read nothing
// from them.
public class SupersonicError { }

public class SupersonicPlacement { }
