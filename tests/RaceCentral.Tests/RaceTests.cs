/*
 * Runs each race mode end to end. A menu or slot starts the race, the registered "GameScene"
 * factory builds the race scene, Race waits for the scene and for any board it requests, and Drive
 * moves the car and triggers the finish line once per lap. The tests then check the result dialog,
 * the HUD and the backend's store. Every test registers GameScene, so each race gets a freshly
 * built scene. The helpers come from ResultTests, HudTests, BackendApiTests and EventTests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Bellaria.Localization;
using Newtonsoft.Json.Linq;
using RaceCentral.Azure.Models;
using RaceCentral.Trackeditor;
using RaceCentral.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static RaceCentral.Enums;
using Object = UnityEngine.Object;
using Scene = RaceCentral.Enums.Scene;

/// <summary>
/// Each mode's race from its menu button to its result, the host driving the car over the line.
/// </summary>
public class RaceTests
{
    /// <summary>
    /// The career menu's race menu with its cup and tour progress, over the game's managers.
    /// </summary>
    static RaceMenu Menus()
    {
        // ActiveEvent is static, so clearing it keeps an earlier test's event out of this menu.
        EventManager.ActiveEvent = null;
        RaceMenu menu = Ui.Menus();
        new GameObject("Game").AddComponent<GameManager>();
        Ui.Sound();
        Ui.Popups();
        Ui.On(Ui.Build<TransitionManager>("Transitions"));
        // The cup and tour progress panels share a single marker prefab.
        menu.CupInfoUI.RaceMarkerPrefab = menu.TourInfoUI.RaceMarkerPrefab = Ui.Row<ProgressPanelRaceMarker>("Marker");
        menu.TourInfoUI.TierTrophieSprites = Ui.Sprites(4);
        SceneManager.RegisterScene("GameScene", GameScene);
        return menu;
    }

    /// <summary>
    /// The race scene: the result dialog, the HUD, the managers, the backend client (it keeps the
    /// connection and takes the players the backend pushes during the race), the car and the
    /// finish line with its start panels.
    /// </summary>
    static void GameScene()
    {
        new GameObject("RaceCentral").AddComponent<RaceCentralClient>();
        // ResultTests.Dialog changes CurrentGameMode, so the mode the menu chose is saved first
        // and restored after.
        GameModes mode = GameManager.CurrentGameMode;
        HighscoreDialog dialog = ResultTests.Dialog();
        GameManager.CurrentGameMode = mode;
        // The result dialog stays hidden until a race ends.
        dialog.gameObject.SetActive(false);
        dialog.TrackTestResultPanel = Ui.Build<TrackEditorResultUI>("TrackTest", dialog.transform, t => t.TrackTypes = Ui.Sprites(2)).gameObject;
        InGameUIManager.instance.HUD = HudTests.Hud();
        Ui.On(Ui.Build<UIDialogManager>("Dialogs", null, d => d.Dialogs = new BaseDialog[] { dialog }));
        Ui.Popups();
        Ui.On(Ui.Build<TransitionManager>("Transitions"));
        // Creates one object per manager type, each named after its type.
        foreach (Type type in new[] { typeof(EventManager), typeof(CupManager), typeof(EventBackendHandler) })
        {
            new GameObject(type.Name).AddComponent(type);
        }
        // The car's collider is what Drive passes to the finish line's trigger handler.
        new GameObject("Car").AddComponent<PlayerControl>().gameObject.AddComponent<BoxCollider2D>();
        Ui.On(Ui.Build<RaceController>("FinishLine", null, r =>
        {
            r.EventStartPanel = Ui.Build<EventStartPanel>("EventStart");
            r.CupStartPanel = Ui.Build<CupStartPanel>("CupStart");
            r.TrackSendStartPanel = Ui.Build<TrackSendStartPanel>("TrackSendStart");
        })).gameObject.AddComponent<BoxCollider2D>();
    }

    /// <summary>
    /// Runs frames until the race scene's race has started, then its first frame and the answer of
    /// the board it asks for.
    /// </summary>
    static RaceController Race()
    {
        // Tour, Cup and MyTracks races replace the HighScores list when their board arrives. The
        // loop keeps running until the list reference changes, for at most 2500 zero-length frames
        // with 4 ms sleeps so that background replies can land. Other modes run a single frame.
        List<BaseHighscore> board = GameManager.HighScores;
        bool asksBoard = GameManager.CurrentGameMode == GameModes.Tour || GameManager.CurrentGameMode == GameModes.Cup || GameManager.CurrentGameMode == GameModes.MyTracks;
        // Waits until the scene's RaceController exists and the new race is not yet finished.
        BackendServer.Until(() => Object.FindObjectOfType<RaceController>() != null && !GameManager.isRaceFinish);
        for (int i = 0; i < 2500 && (i == 0 || asksBoard && GameManager.HighScores == board); i++)
        {
            PlayerLoop.RunFrame(0f);
            Thread.Sleep(4);
        }
        return Object.FindObjectOfType<RaceController>();
    }

    /// <summary>
    /// Drives laps of the given seconds at 72 km/h in frames of 0.1 s, each ending on the line.
    /// </summary>
    static void Drive(params float[] laps)
    {
        foreach (float lap in laps)
        {
            // lap × 10 frames of 0.1 s make the lap last lap seconds; 33.5 gives 335 frames.
            // Moving 2 units per 0.1 s is 20 units a second, which the speedometer shows as 72 (20
            // × 3.6).
            for (int i = 0; i < lap * 10; i++)
            {
                PlayerControl.instance.transform.position += new Vector3(2f, 0f, 0f);
                PlayerLoop.RunFrame(0.1f);
            }
            // Calls the finish line's trigger handler directly with the car's collider. Each call
            // ends one lap.
            Object.FindObjectOfType<RaceController>().gameObject.SendMessage("OnTriggerEnter2D", PlayerControl.instance.GetComponent<Collider2D>());
        }
    }

    static HighscoreDialog Results
    {
        get { return UIDialogManager.instance.GetDialog<HighscoreDialog>(); }
    }

    [Fact]
    public void ATourRaceOfThreeLapsEndsInTheTourResultWithItsTier()
    {
        using BackendServer backend = new BackendServer();
        backend.Login();
        RaceMenu menu = Menus();
        // The first tour track already has tier First and the second, map-1, has none. That is why
        // opening the tour selects map-1.
        Ui.SetTour(Ui.Track("map-2", RewardTier.First), Ui.Track("map-1", null));
        // The second tour track takes its map data from the backend's stored map-1.
        OnlineTrackHandler.OnlineTracks[1].MapData = backend.Server.Store.Maps["map-1"].ToObject<MapData>();

        int[] before = { PlayerProgression.Coins, PlayerProgression.Experience, PlayerProgression.LeaguePoints };
        menu.OpenTour();
        Assert.True(menu.TourInfoUI.gameObject.activeSelf && !menu.CupInfoUI.gameObject.activeSelf);
        Assert.Equal("map-1", GameManager.CurrentTrackId);
        menu.Play();
        Race();
        // The best of these laps is 33.5, shown as 0:33.50. It earns tier Second, which is index 1
        // for the sprite and the reward coins.
        Drive(36, 33.5f, 35);
        Assert.Equal("72", InGameUIManager.instance.HUD.SpeedOMeter.SpeedNumTxt.text);
        TimeAttackResultUI ta = Results.TimeAttackRewardPanel.GetComponent<TimeAttackResultUI>();
        BackendServer.Until(() => OnlineTrackHandler.OnlineTracks[1].PlayerTier != null);

        Assert.True(ta.gameObject.activeSelf);
        Assert.Equal("0:33.50", ta.SessionTimeText.text);
        Assert.Same(ta.TierTrophieSprites[1], ta.TierImage.sprite);
        Assert.Equal("+" + RaceCentralClient.Config.TourRewardCoins[1], ta.CoinText.text);
        Assert.Equal(RewardTier.Second, OnlineTrackHandler.OnlineTracks[1].PlayerTier);
        Results.CheckProgression();
        Assert.Equal("0:33.50", ((HighscoreItem)Results.HighscoreList.Items.Single()).TimeText.text);

        // The better tier's rewards arrive once, pushed by the backend; a slower run keeps the tier.
        int[] rewards = { RaceCentralClient.Config.TourRewardCoins[1], RaceCentralClient.Config.TourRewardExperiences[1], RaceCentralClient.Config.TourRewardLeaguePoints[1] };
        // The expected stats are the starting coins, experience and league points, each plus its
        // tier-Second reward.
        int[] expected = before.Zip(rewards, (a, b) => a + b).ToArray();
        BackendServer.Until(() => PlayerProgression.LeaguePoints == expected[2]);
        menu = Menus();
        menu.OpenTour();
        menu.RaceMarkerButton(1);
        menu.Play();
        Race();
        // The best lap in this run is 35, slower than 33.5, so the tier stays the same.
        // RunFramesUntil(() => false, 0.3) runs frames for a while so that any duplicate reward
        // would have time to arrive.
        Drive(36, 35, 35);
        BackendServer.Until(() => Results.TimeAttackRewardPanel.activeSelf);
        BackendServer.RunFramesUntil(() => false, 0.3);
        Assert.Equal(expected, new[] { PlayerProgression.Coins, PlayerProgression.Experience, PlayerProgression.LeaguePoints });
        JObject stored = backend.Server.Store.Players[RaceCentralClient.CurrentPlayer.Id];
        Assert.Equal(expected, new[] { (int)stored["Coins"], (int)stored["Experience"], (int)stored["LeaguePoints"] });
    }

    [Fact]
    public void ACupIsJoinedWithItsFeeRacedAndItsStandingsShown()
    {
        using BackendServer backend = new BackendServer();
        Ui.LoginWithCup(backend);
        // Another player's cup entry on map-1 is created first, so this player finishes second.
        BackendApiTests.As(BackendApiTests.Other(backend), () => BackendApiTests.Cup("map-1", 100));
        RaceMenu menu = Menus();
        CupPreviewUI preview = Ui.Build<CupPreviewUI>("CupPreview");
        menu.CupPreviewPopup = preview.gameObject;
        int tickets = PlayerProgression.Tickets;

        menu.OpenCup();
        // The fee is shown as a negative amount and is taken from the tickets once the cup is
        // joined.
        Assert.Equal("-" + RaceCentralClient.Config.CupEntryFee, preview.FeeText.text);
        menu.JoinCup();
        BackendServer.Until(() => menu.CupInfoUI.gameObject.activeSelf);
        Assert.Equal(tickets - RaceCentralClient.Config.CupEntryFee, PlayerProgression.Tickets);
        Assert.Equal("map-1", GameManager.CurrentTrackId);
        menu.Play();
        RaceController race = Race();
        // A cup race waits on its start panel until StartRace.
        Assert.True(race.CupStartPanel.gameObject.activeSelf);
        race.StartRace();
        Drive(35, 34.5f, 36);
        GenericFinishPanel finish = Results.GenericFinishPanel.GetComponent<GenericFinishPanel>();
        BackendServer.Until(() => finish.gameObject.activeSelf);

        Assert.Equal("2", finish.PositionText.text);
        Assert.True(finish.StandingsButton.activeSelf);
        Results.ContinueToScoreBoards(FinishedRaceType.CupScoreboards);
        // The standings give 10 points for first place and 9 for second.
        Assert.Equal(new[] { "10", "9" }, Results.StandingsList.Items.Cast<CupscoreItem>().Select(x => x.PointsText.text));
        // The second entry is this run's total, 35 + 34.5 + 36 = 105.5 s, shown as 1:45:50.
        Assert.Equal("1:45:50", ((HighscoreItem)Results.HighscoreList.Items[1]).TimeText.text);

        // The next menu's login fetches the places; a slower run on the map keeps place 2.
        menu = Menus();
        Ui.LoginWithCup(backend);
        menu.OpenCup();
        menu.RaceMarkerButton(0);
        menu.Play();
        Race().StartRace();
        // This run totals 108 s, slower than 105.5, so the place stays 2 and no new-best notice
        // shows.
        Drive(36, 36, 36);
        finish = Results.GenericFinishPanel.GetComponent<GenericFinishPanel>();
        BackendServer.Until(() => finish.gameObject.activeSelf);
        Assert.Equal("2", finish.PositionText.text);
        Assert.False(finish.NewBestNotifier.activeSelf);
    }

    [Fact]
    public void AMyTracksRaceFromItsSlotEndsInItsResultAgainstTheStoredBest()
    {
        using BackendServer backend = new BackendServer();
        backend.Login();
        // The slot-0 track is published with laps of 30 and 31, so its stored best is 30.
        MenuTests.Publish(0);
        Ui.Popups();
        Ui.On(Ui.Build<TransitionManager>("Transitions"));
        SceneManager.RegisterScene("GameScene", GameScene);
        PublicTrackSlot slot = Ui.Build<PublicTrackSlot>("Slot");
        // The slot loads the current player's slot-0 track. The wait ends when its name text is
        // filled.
        slot.SetMyTrackData(RaceCentralClient.CurrentPlayer.Id, 0);
        BackendServer.Until(() => slot.TrackNameText.text != "");

        slot.PlayButton();
        Race();
        Drive(32, 31, 31.5f);
        // The last lap of 31.5 against the stored best of 30 gives a split of +1.50.
        Assert.Equal("+1.50", InGameUIManager.instance.HUD.SplitTime.text);
        BackendServer.Until(() => Results.MyTracksResultPanel.activeSelf);

        MyTracksResultUI result = Results.MyTracksResultPanel.GetComponent<MyTracksResultUI>();
        // The personal best stays 0:30.00. This run's best lap of 31 is shown against it as +
        // 1.00.
        Assert.Equal(new[] { "0:30.00", "+ 1.00" }, new[] { result.PBTimeField.text, result.LastTimeField.text });
        Assert.Equal("0:30.00", ((HighscoreItem)Results.HighscoreList.Items.Single()).TimeText.text);
    }

    [Fact]
    public void AnEventSessionPostsItsBetterLapsAndItsLastLapFinishesWithAPlace()
    {
        using BackendServer backend = new BackendServer();
        EventManager events = EventTests.LoggedInMenu(backend);
        // Another player's event time of 80 s appears as the first podium entry, 1:20.00.
        BackendApiTests.As(BackendApiTests.Other(backend), () => BackendApiTests.Event(80));
        List<string> log = new List<string>();
        // Server log lines are collected under a lock, and the count below is read under the same
        // lock.
        backend.Server.Log = line => { lock (log) log.Add(line); };
        SceneManager.RegisterScene("GameScene", GameScene);
        RaceMenu menu = UIManager.instance.GetMenu<RaceMenu>();

        events.OpenEvent();
        BackendServer.Until(() => menu.EventInfoUI.PodiumLeaderboardItems[0].gameObject.activeSelf);
        Assert.Equal("1:20.00", menu.EventInfoUI.PodiumLeaderboardItems[0].TimeText.text);
        menu.Play();
        RaceController race = Race();
        Assert.True(race.EventStartPanel.gameObject.activeSelf);
        race.StartRace();
        // Of these laps, 100 and then 90 each set a new best and the fourth lap ends the session.
        // Three highscore posts are expected in total.
        Drive(100, 90, 95, 92);
        GenericFinishPanel finish = Results.GenericFinishPanel.GetComponent<GenericFinishPanel>();
        BackendServer.Until(() => finish.gameObject.activeSelf);

        Assert.Equal("2", finish.PositionText.text);
        lock (log) Assert.Equal(3, log.Count(line => line.Contains(" POST highscore/event ")));
        // This player's best of 90 s is shown second in the mini scoreboard, behind the 80 s.
        Assert.Equal("1:30.00", InGameUIManager.instance.HUD.EventMiniScoreItemList[1].TimeText.text);
    }

    [Fact]
    public void AnEventWhoseTimeRunsOutMidRaceEndsTheRaceWhilePaused()
    {
        using BackendServer backend = new BackendServer();
        BellariaLanguageManager.ChangeLanguage("en");
        EventManager events = EventTests.LoggedInMenu(backend);
        SceneManager.RegisterScene("GameScene", GameScene);
        // The event now ends a minute from now; once its time from the login is up, the backend is
        // asked again and gives the rest.
        backend.Server.Store.Config["EventLengthHours"] = (DateTime.UtcNow - backend.Server.Store.Started).TotalHours + 1 / 60.0;
        // A single frame as long as the event's remaining time lets the login-time timer run out.
        // The backend is then asked again, and the time left drops under a minute.
        PlayerLoop.RunFrame((float)EventManager.ActiveEvent.TimeLeft.TotalSeconds);
        BackendServer.Until(() => EventManager.ActiveEvent.TimeLeft < TimeSpan.FromMinutes(1));
        events.OpenEvent();
        BackendServer.Until(() => EventManager.IsParticipatedInEvent);
        UIManager.instance.GetMenu<RaceMenu>().Play();
        RaceController race = Race();
        race.StartRace();
        Drive(30);

        // With a length of 0, the next time the backend is asked, the event has ended.
        backend.Server.Store.Config["EventLengthHours"] = 0;
        InGameHUD hud = InGameUIManager.instance.HUD;
        InGameUIManager.instance.PauseButton(true);
        Assert.True(hud.EventPausePanel.activeSelf);
        string total = hud.TotalRaceTime.text;
        // A 60 s frame while paused must not advance the total race time.
        PlayerLoop.RunFrame(60f);
        Assert.Equal(total, hud.TotalRaceTime.text);
        BackendServer.Until(() => PopupManager.instance.IsPopUpOpen);

        Assert.True(GameManager.isRaceFinish);
        Assert.Null(EventManager.ActiveEvent);
        Assert.Equal("The event has ended.", PopupManager.instance.CurrentNotification.Text);
        // Driving a lap after the event ended records no lap: only the 30 s lap counts.
        Drive(1);
        Assert.Single(GameManager.lapTimes);
        // Closing the popup unpauses the game, restores the time scale to 1 and sends the game to
        // the menu scene.
        PopupManager.instance.ClosePopup();
        Assert.False(hud.EventPausePanel.activeSelf || GameManager.IsPaused);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Scene.MenuScene, GameManager.NextScene);
    }

    [Fact]
    public void ATrackBuiltInTheEditorIsTestedForThreeLapsAndPublishedIntoItsSlotButNotIntoSlotMinusOne()
    {
        using BackendServer backend = new BackendServer();
        backend.Login();
        Ui.Popups();
        Ui.On(Ui.Build<TransitionManager>("Transitions"));
        SceneManager.RegisterScene("GameScene", GameScene);
        TrackEditorManager editor = new GameObject("TrackEditorGUI").AddComponent<TrackEditorManager>();
        editor.TrackGrid = new GameObject("TrackGrid");
        // Sets up 16 grid cells, each with a select control, a drag slot, a renderer and a child
        // block.
        editor.TrackGrid.AddComponent<Block3dModelsControl>().Models = new GameObject[19];
        for (int i = 0; i < 16; i++)
        {
            GameObject cell = new GameObject(i.ToString());
            cell.transform.SetParent(editor.TrackGrid.transform);
            cell.AddComponent<TrackEditor_selectBlockControl>();
            cell.AddComponent<DragSlot>().Renderer = cell.AddComponent<MeshRenderer>();
            new GameObject("Block").transform.SetParent(cell.transform);
        }
        editor.trackBlocksTransAsphalt = Ui.Many<TrackEditor_selectBlockControl>(19, null).Select(x => x.transform).ToArray();
        PlayerLoop.RunFrame(0.02f);
        // Places block 3 in cell 0, block 2 in cell 1 and block 1 in cell 4. The stored block
        // string below shows those values and 18 in each of the 13 unfilled cells.
        foreach ((int cell, int block) in new[] { (0, 3), (1, 2), (4, 1) })
        {
            editor.selectBlock(block, 0);
            editor.GridSlotButton(cell);
        }

        // A score for another track is left in HighScores. The lap feedback is still expected to
        // show the personal-best sprite.
        GameManager.HighScores = new List<BaseHighscore> { Ui.Score("other-track", 40f) };
        editor.TestTrackButton();
        RaceController race = Race();
        Assert.True(race.TrackSendStartPanel.gameObject.activeSelf);
        race.StartRace();
        // The best of these laps, 31.5, becomes the result's best lap and the published map's
        // target time.
        Drive(33, 31.5f, 32);
        InGameHUD hud = InGameUIManager.instance.HUD;
        Assert.Same(hud.PersonalBestSprite, hud.LapFeedbackImage.sprite);
        TrackEditorResultUI result = Results.TrackTestResultPanel.GetComponent<TrackEditorResultUI>();
        Assert.Equal("0:31.50", result.BestLapField.text);
        Assert.True(result.PublishButton.activeSelf);
        GameManagerBackendHandler.PublishTrack();
        BackendServer.Until(() => GameManager.NextScene == Scene.MenuScene);

        MyTrack mine = null;
        RaceCentralClient.PlayerApi.GetMyTrack(RaceCentralClient.CurrentPlayer.Id, 0, r => mine = r.Data);
        BackendServer.Until(() => mine != null);
        Assert.Equal("3,2,18,18,1,18,18,18,18,18,18,18,18,18,18,18", mine.MapData.BlockCharacters);
        Assert.Equal(3, mine.MapData.TrackValue);
        Assert.Equal(31.5f, mine.MapData.TargetTime, 2);

        int maps = backend.Server.Store.Maps.Count;
        // With slot -1, PublishTrack throws, shows the popup, and after the frames run the store's
        // map count is unchanged.
        GameManager.SendTrackValues.Slot = -1;
        Assert.Throws<ArgumentNullException>(() => GameManagerBackendHandler.PublishTrack());
        Assert.Equal("Save slot not given!", PopupManager.instance.CurrentNotification.Text);
        BackendServer.RunFramesUntil(() => false, 0.3);
        Assert.Equal(maps, backend.Server.Store.Maps.Count);
    }
}
