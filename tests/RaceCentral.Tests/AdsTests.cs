/*
 * Drives rewarded ads on a logged-in session. While no video is available, each request ends in a
 * "no ad" notification and a not_available analytics event. Once the Supersonic agent is told a
 * video is available, each placement's reward and AdFinishedEvent are checked after the video
 * closes. Play is the shared path: it makes a video available, shows it, checks that the music
 * stops while it plays, then closes it finished or early.
 */
using Bellaria.AdsSystem;
using Bellaria.Localization;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

/// <summary>
/// Rewarded ads through AdsSystem after a login; the Supersonic stand-in has no video until a
/// test makes one available.
/// </summary>
public class AdsTests
{
    /// <summary>
    /// Counts AdFinishedEvent raises. xUnit builds a new instance per test, so each test starts
    /// from zero.
    /// </summary>
    private int finished;

    private void Finished()
    {
        finished++;
    }

    /// <summary>
    /// The sound and popup managers exist before AdsSystem and the login because the tests read
    /// SoundManager.instance and PopupManager.instance afterwards.
    /// </summary>
    private static AdsSystem LogIn(BackendServer backend)
    {
        Ui.Sound();
        Ui.Popups();
        AdsSystem ads = new GameObject("Ads").AddComponent<AdsSystem>();
        backend.Login();
        return ads;
    }

    private static void Play(AdsSystem ads, AdsSystem.AdPlacement placement, bool toTheEnd)
    {
        Supersonic.Agent.SetVideoAvailable(true);
        Assert.True(ads.RewardVideosAvailable());
        ads.ShowRewardedAdByPlacement(placement);
        // The video is still open here, between showing and closing.
        Assert.False(SoundManager.instance.MusicSource.isPlaying);
        Supersonic.Agent.CloseVideo(toTheEnd);
    }

    [Fact]
    public void AdsStartAfterLoginShowNoAdWithoutVideoAndGiveEachPlacementsReward()
    {
        using BackendServer backend = new BackendServer();
        AdsSystem ads = LogIn(backend);
        Assert.Equal(RaceCentralClient.CurrentPlayer.Id, Supersonic.Agent.UserId);

        ads.ShowRewardedAd();
        ads.ShowRewardedAdByPlacement(AdsSystem.AdPlacement.MenuCoins);
        ads.ShowRewardedAdByPlacement(AdsSystem.AdPlacement.RaceDouble, 300);
        // Each of the three requests above opened its own notification, and the loop closes them
        // one at a time.
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(BellariaLanguageManager.GetText("Popup.VideoAd.NoAd"), PopupManager.instance.CurrentNotification.Text);
            PopupManager.instance.ClosePopup();
        }
        Assert.False(PopupManager.instance.IsPopUpOpen);
        Assert.True(SoundManager.instance.MusicSource.isPlaying);
        // Only the first analytics event is checked, under its video_play_supersonic key.
        Assert.Equal(("AdvertisementEvent", (object)"not_available"), (Analytics.Events[0].Key, Analytics.Events[0].Value["video_play_supersonic"]));

        AdsSystem.AdFinishedEvent += Finished;
        Play(ads, AdsSystem.AdPlacement.MenuCoins, true);
        Assert.True(SoundManager.instance.MusicSource.isPlaying);
        Assert.Equal(1500, PlayerProgression.Coins);
        Play(ads, AdsSystem.AdPlacement.MenuTickets, true);
        Assert.Equal(11, PlayerProgression.Tickets);
        // Neither menu placement raises AdFinishedEvent, even when the video is watched to the
        // end.
        Assert.Equal(0, finished);

        Supersonic.Agent.SetVideoAvailable(true);
        // RaceDouble adds the amount it is given: coins go from 1500 to 1500 + 300 = 1800, and
        // this placement does raise AdFinishedEvent.
        ads.ShowRewardedAdByPlacement(AdsSystem.AdPlacement.RaceDouble, 300);
        Supersonic.Agent.CloseVideo(true);
        Assert.Equal(1800, PlayerProgression.Coins);
        Assert.Equal(1, finished);
        AdsSystem.AdFinishedEvent -= Finished;
        Assert.False(PopupManager.instance.IsPopUpOpen);
    }

    [Fact]
    public void AVideoClosedBeforeItsEndGivesNoRewardAndOnlyARacePlacementReportsIt()
    {
        using BackendServer backend = new BackendServer();
        AdsSystem ads = LogIn(backend);
        AdsSystem.AdFinishedEvent += Finished;
        Play(ads, AdsSystem.AdPlacement.MenuCoins, false);
        Assert.Equal(0, finished);
        Assert.True(SoundManager.instance.MusicSource.isPlaying);
        // RaceRetry closed early still raises AdFinishedEvent, while MenuCoins closed early did
        // not; neither pays, so coins stay at 500 and nothing is cached for delivery.
        Play(ads, AdsSystem.AdPlacement.RaceRetry, false);
        Assert.Equal(1, finished);
        AdsSystem.AdFinishedEvent -= Finished;
        Assert.Equal(500, PlayerProgression.Coins);
        Assert.Empty(PlayerProgression.DeliveryCache);
    }
}
