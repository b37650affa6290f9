// Stand-in for the Supersonic ads SDK's entry point (global namespace): Supersonic.Agent with the
// rewarded-video calls the game makes. No video is available unless a test's own call sets one
// (SetVideoAvailable); CloseVideo plays a shown video through to its reward and close events.
public static class Supersonic
{
    public static class Agent
    {
        static bool started, initialized, videoAvailable, showing;

        // The user id the rewarded video was last initialised with.
        public static string UserId { get; private set; }

        public static void start() { started = true; }

        // Raises the init success event, or the fail event when start() was not called or a key is empty.
        public static void initRewardedVideo(string appKey, string userId)
        {
            UserId = userId;
            initialized = started && !string.IsNullOrEmpty(appKey) && !string.IsNullOrEmpty(userId);
            if (initialized) SupersonicEvents.RaiseInitSuccess();
            else SupersonicEvents.RaiseInitFail(new SupersonicError());
        }

        public static bool isRewardedVideoAvailable() { return initialized && videoAvailable; }

        // Opens the available video (consuming it); does nothing when none is available.
        public static void showRewardedVideo()
        {
            if (!isRewardedVideoAvailable()) return;
            showing = true;
            SetVideoAvailable(false);
            SupersonicEvents.RaiseAdOpened();
            SupersonicEvents.RaiseVideoStart();
        }

        // Test hook: makes a video available or not, as the ad network would.
        public static void SetVideoAvailable(bool available)
        {
            bool changed = videoAvailable != available;
            videoAvailable = available;
            if (changed && initialized && SupersonicConfig.Instance.ClientSideCallbacks) SupersonicEvents.RaiseAvailabilityChanged(available);
        }

        // Test hook: ends the shown video; watched to the end, it is rewarded before it closes.
        public static void CloseVideo(bool watchedToEnd)
        {
            if (!showing) return;
            showing = false;
            if (watchedToEnd)
            {
                SupersonicEvents.RaiseVideoEnd();
                SupersonicEvents.RaiseRewarded(new SupersonicPlacement());
            }
            SupersonicEvents.RaiseAdClosed();
        }
    }
}
