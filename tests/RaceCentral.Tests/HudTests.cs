/*
 * Tests the race HUD's formatting of times, gaps and counters, its timed lap feedback, the
 * speedometer, the lap-times panel and the event podium. Hud builds the HUD in a known resting
 * state, and each test drives it through its public methods. Timed effects advance through
 * PlayerLoop frames, and backend-backed views wait through BackendServer.Until.
 */
using System;
using System.Collections.Generic;
using Bellaria.GhostSystem;
using RaceCentral.Azure.Models;
using RaceCentral.UI;
using UnityEngine;
using Xunit;
using static RaceCentral.Enums;

/// <summary>
/// The race HUD, lap times, speedometer and event podium.
/// </summary>
public class HudTests
{
    /// <summary>
    /// One frame at 60 fps, so 30 frames are 0.5 s.
    /// </summary>
    const float Frame = 1f / 60f;

    /// <summary>
    /// The HUD with its mode panels off, the badge resting at x 320 and three hidden board rows.
    /// </summary>
    internal static InGameHUD Hud()
    {
        // Three mini-board rows, so the event board has room for the player and the entries around
        // them.
        InGameHUD hud = Ui.Build<InGameHUD>("HUD", null, h => h.EventMiniScoreItemList = new List<HighscoreItem>(Ui.Many<HighscoreItem>(3, null)));
        foreach (GameObject panel in new[] { hud.TimeAttackHud, hud.CupHud, hud.EventHud, hud.LapBoard })
        {
            panel.SetActive(false);
        }
        // The badge rests at x 320, which lets a test check that it moved and later came back.
        hud.LapFeedbackImage.rectTransform.anchoredPosition = new Vector2(320, 0);
        return Ui.On(hud);
    }

    [Fact]
    public void InitHudShowsTheModesPanelsAndTheTimesFeedbackAndCountersFollowTheRace()
    {
        PlayerLoop.Reset();
        InGameHUD hud = Hud();
        hud.InitHud(GameModes.Event);
        // Event mode turns on the event panel and the time-attack panel, but not the lap board or
        // the cup panel.
        Assert.True(hud.EventHud.activeSelf && hud.TimeAttackHud.activeSelf);
        Assert.False(hud.LapBoard.activeSelf || hud.CupHud.activeSelf);

        hud.UpdateCurrentLapTime(5.5f);
        hud.UpdateTotalTime(75.25f);
        // 5.5 s is shown as 05'50, and 75.25 s as 01'15'25 (minutes, seconds, hundredths).
        Assert.Equal("05'50", hud.CurrentLapTime.text);
        Assert.Equal("01'15'25", hud.TotalRaceTime.text);

        hud.UpdateLapTimeDifference(-0.7f);
        // A lap 0.7 s faster shows -0.70 in green. One 61.5 s slower shows +1:01.50 in red.
        Assert.Equal("-0.70", hud.LapTimeDifference.text);
        Assert.Equal(Color.green, hud.LapTimeDifference.color);
        hud.UpdateLapTimeDifference(61.5f);
        Assert.Equal("+1:01.50", hud.LapTimeDifference.text);
        Assert.Equal(Color.red, hud.LapTimeDifference.color);

        EventManager.ActiveEvent = new EventPreview { SessionLengthSeconds = 300 };
        hud.UpdateEventCounter(65f);
        // With a 300 s session, 65 s in leaves 235 s, shown as 3:55. Past the end, the counter
        // holds at 0:00.
        Assert.Equal("3:55", hud.EventTimeCounter.text);
        hud.UpdateEventCounter(301f);
        Assert.Equal("0:00", hud.EventTimeCounter.text);

        // The lap counter is left alone in event mode.
        GameManager.LapsInRace = 3;
        GameManager.CurrentGameMode = GameModes.Event;
        hud.UpdateLapCounter(0);
        Assert.Equal("", hud.LapCounter.text);
        GameManager.CurrentGameMode = GameModes.Tour;
        hud.UpdateLapCounter(0);
        // Outside event mode, lap index 0 is shown as lap 1 of the race's 3.
        Assert.Equal("1/3", hud.LapCounter.text);

        // A league record slides the badge in, then puts it back after about 1.6 s.
        hud.ShowLapFeedback(0f, true, true);
        Assert.Same(hud.WorldRecordSprite, hud.LapFeedbackImage.sprite);
        // After 30 frames (0.5 s) the badge has left x 320. After 90 more (2 s in all) it is back.
        PlayerLoop.RunFrames(30, Frame);
        Assert.NotEqual(320f, hud.LapFeedbackImage.rectTransform.anchoredPosition.x);
        Assert.Equal(Color.green, hud.BestLapTime.color);
        PlayerLoop.RunFrames(90, Frame);
        Assert.Equal(320f, hud.LapFeedbackImage.rectTransform.anchoredPosition.x);

        // A slower lap flashes the split, which hides itself after about 2.6 s.
        hud.ShowLapFeedback(0.4f, false, false);
        Assert.Equal("+0.40", hud.SplitTime.text);
        Assert.True(hud.SplitTime.gameObject.activeSelf);
        // 170 frames is about 2.8 s, past the split's display time.
        PlayerLoop.RunFrames(170, Frame);
        Assert.False(hud.SplitTime.gameObject.activeSelf);
    }

    [Fact]
    public void RefreshEventSessionScoresPostsTheLapRedrawsTheBoardAroundThePlayerAndSendsTheGhost()
    {
        using BackendServer backend = new BackendServer();
        new GameObject("Managers").AddComponent<EventManager>();
        backend.Login();
        InGameHUD hud = Hud();
        hud.InitHud(GameModes.Event);
        bool joined = false;
        // The event is fetched and joined through the API directly, so the session has a pool id
        // before scores are posted.
        RaceCentralClient.EventApi.Get(r =>
        {
            EventManager.ActiveEvent = r.Data;
            RaceCentralClient.EventApi.Join(r.Data.EventId, j => { r.Data.EventPoolId = j.Data; joined = true; });
        });
        BackendServer.Until(() => joined);
        // A recording with one frame gives the lap a ghost to send once the backend returns the
        // best-lap id.
        GhostManager.Instance.StartRecording();
        GhostManager.Instance.RecordFrame(0f, Vector3.zero, 0f);
        // The player's cached scores are reset, so the posted 42.5 s lap is the only score for
        // this session.
        EventManager.Instance.ResetCachedPlayerScores();

        hud.RefreshEventSessionScores(42.5f);
        BackendServer.Until(() => !string.IsNullOrEmpty(EventManager.CurrentPlayerEventSessionBestLapId));

        Assert.Equal(1, EventManager.CurrentPlayerEventSessionPosition);
        HighscoreItem row = hud.EventMiniScoreItemList[0];
        Assert.Equal(RaceCentralClient.CurrentPlayer.Nickname, row.NameText.text);
        Assert.Equal("0:42.50", row.TimeText.text);
        Assert.Equal("1", row.PositionText.text);
        // The only entrant is first, and their own row is coloured green.
        Assert.Equal(Color.green, row.NameText.color);
        // The ghost is stored on the backend under the best-lap id that the score post returned.
        BackendServer.Until(() => backend.Server.Store.Ghosts.ContainsKey(EventManager.CurrentPlayerEventSessionBestLapId));
    }

    [Fact]
    public void ToggledLapTimesPanelListsLapsTimesAndGapsToTheBestLap()
    {
        PlayerLoop.Reset();
        LapTimesDialog dialog = Ui.On(Ui.Build<LapTimesDialog>("LapTimes"));
        GameManager.lapTimes = new List<float> { 31.2f, 30.5f, 91f };

        dialog.ToggledLapTimesPanel();

        // The best lap is 30.5 s, so 31.2 s shows +00.70 and 91 s shows +1:00.50. The best lap
        // itself reads "Best Lap".
        Assert.Equal("1\n2\n3\n", dialog.LapNumber.text);
        Assert.Equal("0:31.20\n0:30.50\n1:31.00\n", dialog.LapTime.text);
        Assert.Equal(" +00.70\nBest Lap\n +1:00.50\n", dialog.LapTimeDifference.text);
    }

    [Fact]
    public void UpdateSpeedoMeterShowsTheCarsSpeedAndDampsTheMaskTowardIt()
    {
        PlayerLoop.Reset();
        PlayerControl car = new GameObject("Car").AddComponent<PlayerControl>();
        SpeedoMeter meter = Ui.Build<SpeedoMeter>("Speedo");
        meter.SpeedoMask.rectTransform.sizeDelta = new Vector2(200, 20);
        Ui.On(meter);

        for (int i = 0; i < 60; i++)
        {
            // Each frame moves the car 0.3 units, and the meter is updated after every frame.
            car.transform.position += new Vector3(0.3f, 0, 0);
            PlayerLoop.RunFrame(Frame);
            meter.UpdateSpeedoMeter(0.25f);
        }

        // At 0.3 units a frame the reading is 64. A single frame of 0.1 units then reads 21, about
        // a third of that, so the figure follows the latest frame's movement.
        Assert.Equal("64", meter.SpeedNumTxt.text);
        // The damped mask width has settled at 150 of its starting 200, checked to whole units.
        Assert.Equal(150f, meter.SpeedoMask.rectTransform.sizeDelta.x, 0);
        car.transform.position += new Vector3(0.1f, 0, 0);
        PlayerLoop.RunFrame(Frame);
        meter.UpdateSpeedoMeter(0.25f);
        Assert.Equal("21", meter.SpeedNumTxt.text);
    }

    [Fact]
    public void UpdateEventInfoShowsAtMostThreeRowsWithDashesForNoTimeAndARowOpensThePlayerCard()
    {
        using BackendServer backend = new BackendServer();
        backend.Login();
        Ui.On(Ui.Build<AvatarManager>("Avatars"));
        EventInfo info = Ui.On(Ui.Build<EventInfo>("EventInfo", null, e => e.PodiumLeaderboardItems = Ui.Many<LeaderboardItem>(3, null)));
        Player me = RaceCentralClient.CurrentPlayer;
        List<BaseHighscore> scores = new List<BaseHighscore> { Ui.Score(me.Id, 30.5f, 30.5f), Ui.Score("b", 0f), Ui.Score("c", 33f, 33f), Ui.Score("d", 34f, 34f) };
        EventManager.ActiveEvent = new EventPreview();

        // UpdateEventInfo cuts the passed list down to three entries, which is why its count is
        // checked afterwards.
        info.UpdateEventInfo(scores);

        Assert.Equal(3, scores.Count);
        // A score with no time, here "b" at 0, shows dashes for both name and time. The other rows
        // show "P" followed by the player id.
        Assert.Equal(new[] { "P" + me.Id, "-", "Pc" }, Array.ConvertAll(info.PodiumLeaderboardItems, x => x.NameText.text));
        Assert.Equal(new[] { "0:30.50", "-", "0:33.00" }, Array.ConvertAll(info.PodiumLeaderboardItems, x => x.TimeText.text));
        Assert.All(info.PodiumLeaderboardItems, x => Assert.True(x.gameObject.activeSelf));

        PlayerCardDialog card = Ui.PlayerCard();
        LeagueCardUI league = card.LeagueTab._leagueCardUI;

        info.PodiumLeaderboardItems[0].OpenPlayerCard();
        Assert.True(card.gameObject.activeSelf);
        BackendServer.Until(() => league.LeagueScoreList.Items.Count > 0 && card.NicknameText.text != "");
        Assert.Equal(me.Nickname, card.NicknameText.text);
        Assert.Equal("0", card.LevelText.text);
        Assert.Contains(league.LeagueScoreList.Items, x => ((LeaderboardItem)x).NameText.text == me.Nickname);

        info.PodiumLeaderboardItems[0].RefreshPlayerCard();
        // Refreshing clears the league list at once, then fills it again from the backend.
        Assert.Empty(league.LeagueScoreList.Items);
        BackendServer.Until(() => league.LeagueScoreList.Items.Count > 0);
        Assert.True(card.gameObject.activeSelf);
    }
}
