/*
 * Plays rewarded video ads through the Supersonic SDK and turns a completed view into a player
 * stats update. Once the player logs in, OnLoggedIn starts the SDK with the player's Id. The Show
 * methods then record which AdPlacement asked for the ad, send analytics and either play a video
 * or show a no-ad popup. The SDK's rewarded callback reads that stored placement to choose the
 * StatsTransaction, resumes music and, for race placements, raises AdFinishedEvent before clearing
 * the placement. The object survives scene loads and listens to SDK events only while enabled.
 */
using Bellaria.Azure;
using Bellaria.Localization;
using RaceCentral;
using RaceCentral.Azure;
using RaceCentral.UI;
using UnityEngine;
using UnityEngine.Advertisements;
using static RaceCentral.Enums;

namespace Bellaria.AdsSystem
{
    public class AdsSystem : MonoBehaviour
    {
        public delegate void OnAdFinish();

        /// <summary>
        /// Raised only when currentPlacement is RaceRetry or RaceDouble, either from the ad-closed
        /// callback or after the reward is granted.
        /// </summary>
        public static event OnAdFinish AdFinishedEvent;

        /// <summary>
        /// Empty means no ad request is pending; GiveVideoReward builds no transaction for Empty or
        /// RaceRetry.
        /// </summary>
        public enum AdPlacement { Empty, MenuCoins, MenuTickets, RaceDouble, RaceRetry };
        /// <summary>
        /// Cached from the SDK availability callback and false until the first one arrives; the
        /// Show methods ask the SDK directly instead of reading this.
        /// </summary>
        public bool RewardedVideoAvailability = false;

        /// <summary>
        /// Set only by the two-argument ShowRewardedAdByPlacement, used once for a RaceDouble
        /// reward and then reset to 0.
        /// </summary>
        private int tempRewardAmount = 0;

        /// <summary>
        /// Player coins captured just before a reward is applied, so AddCallback can report the
        /// difference.
        /// </summary>
        int oldCoins = 0;
        int oldTickets = 0;

        /// <summary>
        /// Remembers which request started the current ad; the reward and close callbacks branch on
        /// it, and GiveVideoReward sets it back to Empty.
        /// </summary>
        AdPlacement currentPlacement = AdPlacement.Empty;

        readonly string SUPERSONIC_KEY = "YOUR_SUPERSONIC_KEY";
        

        void Awake()
        {
            // Keeps this object and its SDK subscriptions alive across scene changes.
            DontDestroyOnLoad(gameObject);
        }

        public  void OnEnable()
        {
            LoginManager.OnPlayerLogin += OnLoggedIn;
            // Every handler added here is removed in RemoveEvents, so repeated enable and disable
            // cycles do not stack duplicate handlers.
            SetEvents();
        }

        private void SetEvents()
        {
            SupersonicEvents.onRewardedVideoInitSuccessEvent += RewardedVideoInitSuccessEvent;
            SupersonicEvents.onRewardedVideoInitFailEvent += RewardedVideoInitFailEvent;
            SupersonicEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
            SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
            SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;

            SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
            SupersonicEvents.onVideoStartEvent += VideoStartEvent;
            SupersonicEvents.onVideoEndEvent += VideoEndEvent;
        }

        public void OnDisable()
        {
            LoginManager.OnPlayerLogin -= OnLoggedIn;
            RemoveEvents();
        }

        private void RemoveEvents()
        {
            SupersonicEvents.onRewardedVideoInitSuccessEvent -= RewardedVideoInitSuccessEvent;
            SupersonicEvents.onRewardedVideoInitFailEvent -= RewardedVideoInitFailEvent;
            SupersonicEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
            SupersonicEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
            SupersonicEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;

            SupersonicEvents.onVideoAvailabilityChangedEvent -= VideoAvailabilityChangedEvent;
            SupersonicEvents.onVideoStartEvent -= VideoStartEvent;
            SupersonicEvents.onVideoEndEvent -= VideoEndEvent;
        }

        /// <summary>
        /// The SDK is started only after login, because the player's Id becomes the user id for
        /// rewarded video.
        /// </summary>
        private void OnLoggedIn(RaceCentral.Azure.Models.LoginPlayerResult value)
        {
            InitSuperSonic(value.Player.Id);            
        }

        public void ShowRewardedAd()
        {
            // Without a placement, currentPlacement stays as it was; after a completed reward it
            // is Empty, so that reward adds no stats.
            if (Supersonic.Agent.isRewardedVideoAvailable())
            {
                Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("AdvertisementEvent", "video_play_supersonic", "available");
                Supersonic.Agent.showRewardedVideo();

            }
            else
            {
                Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("AdvertisementEvent", "video_play_supersonic", "not_available");
                string noAd = BellariaLanguageManager.GetText("Popup.VideoAd.NoAd");
                PopupManager.ShowNotification("Video Ad!", noAd, PopupType.Error, null, Size.Medium);
            }
        }

        /// <summary>
        /// Sends a "try" analytics event for the placement, then either plays the video or reports
        /// "not_available" and shows the no-ad popup.
        /// </summary>
        public void ShowRewardedAdByPlacement(AdPlacement placement)
        {
            Debug.Log("placement " + placement.ToString());
            Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("AdvertisementEvent", placement.ToString(), "try");
            // Stored before the availability check, so the placement is recorded even when no
            // video can play.
            currentPlacement = placement;

            if (Supersonic.Agent.isRewardedVideoAvailable())
            {
                // Music is paused while the video plays; RewardedVideoAdClosedEvent and
                // GiveVideoReward resume it.
                if (SoundManager.MusicEnabled)
                    SoundManager.instance.TogglePause(true);                   

                Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("AdvertisementEvent", placement.ToString(), "available");
                Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("AdvertisementEvent", "video_play_supersonic", "available");
                Supersonic.Agent.showRewardedVideo();
            }
            else
            {
                Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("AdvertisementEvent", placement.ToString(), "not_available");
                Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("AdvertisementEvent", "video_play_supersonic", "not_available");
                string noAd = BellariaLanguageManager.GetText("Popup.VideoAd.NoAd");
                PopupManager.ShowNotification("Video Ad!", noAd, PopupType.Error, null, Size.Medium);
            }
        }

        /// <summary>
        /// Same flow as the single-argument overload, except music is not paused here and the
        /// amount is stored for a RaceDouble reward.
        /// </summary>
        public void ShowRewardedAdByPlacement(AdPlacement placement, int rewardAmount)
        {
            currentPlacement = placement;

                Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("AdvertisementEvent", placement.ToString(), "try");
            if (Supersonic.Agent.isRewardedVideoAvailable())
                {
                Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("AdvertisementEvent", placement.ToString(), "available");
                Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("AdvertisementEvent", "video_play_supersonic", "available");
                Supersonic.Agent.showRewardedVideo();
                // For example, rewardAmount 250 with RaceDouble makes GiveVideoReward apply
                // StatsTransaction(250, 0, 0, 0) and then clear the stored amount.
                tempRewardAmount = rewardAmount;
            }
            else
                {
                Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("AdvertisementEvent", placement.ToString(), "not_available");
                Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("AdvertisementEvent", "video_play_supersonic", "not_available");
                string noAd = BellariaLanguageManager.GetText("Popup.VideoAd.NoAd");
                PopupManager.ShowNotification("Video Ad!", noAd, PopupType.Error, null, Size.Medium);
            }
        }

        /// <summary>
        /// Handles a Unity Advertisements ShowResult: a finished view records the current coins and
        /// applies a fixed StatsTransaction(1000, 0, 0, 0); skipped or failed views only send
        /// analytics.
        /// </summary>
        private void HandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("AdvertisementEvent", "video_play", "finished");
                    oldCoins = RaceCentralClient.CurrentPlayer.Coins;
                    StatsTransaction transaction = new StatsTransaction(1000,0,0,0);
                    PlayerProgression.UpdateStats(transaction, RaceCentral.Azure.Models.StatsChangeType.Default, RaceCentral.Azure.Models.Item.Default);

                    break;
                case ShowResult.Skipped:
                    Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("AdvertisementEvent", "video_play", "skipped");
                    break;
                case ShowResult.Failed:
                    Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("AdvertisementEvent", "video_play", "failed");
                    break;
            }
        }

        /// <summary>
        /// Shows how many coins were gained by subtracting oldCoins from the returned player's
        /// coins, for example 1500 - 500 = 1000, or an error popup if the update failed.
        /// </summary>
        void AddCallback(Result<RaceCentral.Azure.Models.Player> result)
        {
            if (result.Success)
            {
                string text = BellariaLanguageManager.GetText("Popup.VideoAd.AdRewards", new object[] { result.Data.Coins - oldCoins });
                PopupManager.ShowNotification("Video Ad!", text, PopupType.Information, null, Size.Medium);
            }
            else
            {
                string text = BellariaLanguageManager.GetText("Popup.VideoAd.AdError");
                PopupManager.ShowNotification("Video Ad!", text, PopupType.Information, null, Size.Medium);
            }
        }

        /// <summary>
        /// Same check-then-show flow as the parameterless ShowRewardedAd; the string argument is
        /// not read.
        /// </summary>
        internal void ShowRewardedAd(string v)
        {
            if (Supersonic.Agent.isRewardedVideoAvailable())
            {
                Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("AdvertisementEvent", "video_play_supersonic", "available");
                Supersonic.Agent.showRewardedVideo();

            }
            else
            {
                Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("AdvertisementEvent", "video_play_supersonic", "not_available");
                string noAd = BellariaLanguageManager.GetText("Popup.VideoAd.NoAd");
                PopupManager.ShowNotification("Video Ad!", noAd, PopupType.Error, null, Size.Medium);
            }
        }

        //Invoked when video is initiated successfully
        void RewardedVideoInitSuccessEvent()
        {
        }

        //Invoked when video initiation fails
        void RewardedVideoInitFailEvent(SupersonicError error)
        {
        }

        //Invoked when the RewardedVideo ad view has opened.
        //Your Activity will lose focus. Please avoid performing heavy 
        //tasks till the video ad will be closed.
        void RewardedVideoAdOpenedEvent()
        {

        }
        /*Note: the events below are not available for all supported rewarded video ad networks. 
		          Check which events are available per ad network you choose to include in your build.
		          We recommend only using events which register to ALL ad networks you include in your build.*/

        //Invoked when the RewardedVideo ad view is about to be closed.
        //Your activity will now regain its focus.
        void RewardedVideoAdClosedEvent()
        {
            // Resumes the music that ShowRewardedAdByPlacement paused.
            if (SoundManager.MusicEnabled)
                SoundManager.instance.TogglePause(false);

            // If this close callback comes before the reward callback, the placement is still set
            // and listeners hear AdFinishedEvent here as well as in GiveVideoReward. If the reward
            // callback came first, the placement is already Empty and nothing fires.
            if (currentPlacement == AdPlacement.RaceRetry || currentPlacement == AdPlacement.RaceDouble)
            {
                AdFinishedEvent();
            }
        }

        //Invoked when there is a change in the ad availability status.
        //Handle this only in case you want to control playing music, etc.
        //Otherwise we strongly recommend using isRewardedVideoAvailable at any given point.
        void VideoAvailabilityChangedEvent(bool available)
        {
            // Only written here; RewardVideosAvailable returns this value.
            RewardedVideoAvailability = available;
        }

        //Invoked when the video ad starts playing.
        //Use it in case you want to control music, sound etc.
        void VideoStartEvent()
        {
        }

        //Invoked when the video ad finishes playing.
        //Use it in case you want to control music, sound etc.
        void VideoEndEvent()
        {
        }

        /// <summary>
        /// Called by the SDK when the viewer has earned the reward; all reward logic goes through
        /// GiveVideoReward.
        /// </summary>
        void RewardedVideoAdRewardedEvent(SupersonicPlacement placement)
        {
            Bellaria.AnalyticsSystem.CustomAnalyticEvents.SendCustomData("AdvertisementEvent", "video_play_supersonic", "finished");

            GiveVideoReward();
        }

        /// <summary>
        /// Turns the stored placement into a StatsTransaction: MenuCoins puts 1000 in the first
        /// slot, MenuTickets puts 1 in the second, RaceDouble uses tempRewardAmount, and RaceRetry
        /// gives nothing.
        /// </summary>
        private void GiveVideoReward()
        {
            StatsTransaction transaction = null;

            switch (currentPlacement)
            {
                case AdPlacement.MenuCoins:
                    oldCoins = RaceCentralClient.CurrentPlayer.Coins;
                    transaction = new StatsTransaction(1000, 0, 0, 0);
                    break;
                case AdPlacement.MenuTickets:
                    oldCoins = RaceCentralClient.CurrentPlayer.Coins;
                    transaction = new StatsTransaction(0, 1, 0, 0);
                    break;
                case AdPlacement.RaceDouble:
                    oldCoins = RaceCentralClient.CurrentPlayer.Coins;
                    transaction = new StatsTransaction(tempRewardAmount, 0, 0, 0);
                    tempRewardAmount = 0;
                    break;
                case AdPlacement.RaceRetry:
                    break;
                default:
                    break;
            }

            // A null transaction, as for RaceRetry or Empty, skips the stats update.
            if (transaction != null)
            {
                PlayerProgression.UpdateStats(transaction, RaceCentral.Azure.Models.StatsChangeType.Default, RaceCentral.Azure.Models.Item.Default);
            }

            // Resumes music here too, since some ad networks may not send the close callback.
            if (SoundManager.MusicEnabled)
                SoundManager.instance.TogglePause(false);

            // RaceRetry still notifies listeners even though it grants no stats.
            if (currentPlacement == AdPlacement.RaceRetry || currentPlacement == AdPlacement.RaceDouble)
            {
                AdFinishedEvent();
            }

            // Clearing the placement stops a later close callback from raising AdFinishedEvent a
            // second time for the same ad.
            currentPlacement = AdPlacement.Empty;
        }

        /// <summary>
        /// Must run before any Show call can find a rewarded video, because initRewardedVideo
        /// registers the user with the SDK.
        /// </summary>
        public void InitSuperSonic(string uniqueUserId)
        {
            //If set to true, SupersonicEvents.onRewardedVideoAvailabilityChanged events will be triggered.
            SupersonicConfig.Instance.setClientSideCallbacks(true);

            //starts the Supersonic SDK
            Supersonic.Agent.start();

            string supersonicKey = "YOUR_SUPERSONIC_APP_KEY";
            // The SDK is started first and rewarded video is initialized after it, keyed by the
            // given user id.
            Supersonic.Agent.initRewardedVideo(supersonicKey, uniqueUserId);
        }

        void OnApplicationPause(bool isPaused)
        {
        }

        /// <summary>
        /// Returns the cached availability flag from the last SDK availability callback, not a
        /// fresh query.
        /// </summary>
        public bool RewardVideosAvailable()
        {
            return RewardedVideoAvailability;
        }
    }
}
