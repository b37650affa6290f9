/*
 * Builds the in-race results dialog and the menu leaderboard from the game's own components, then
 * checks what they show after each kind of race finish. Dialog wires the dialog's panels and
 * prefabs and the manager singletons it reaches, and runs Init only once the whole tree is active.
 * The first test walks one dialog through tour judging and every FinishedRaceType in turn, so
 * later steps read static GameManager values that earlier steps set, such as RaceBestLap. The
 * leaderboard test posts real scores to the local BackendServer and polls until its lists fill.
 * The last test drives the MyTracks, track-test and rate-bar widgets directly.
 */
using System.Collections.Generic;
using System.Linq;
using RaceCentral.Azure.Models;
using RaceCentral.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static RaceCentral.Enums;

/// <summary>
/// The race results and the leaderboard as the game fills them.
/// </summary>
public class ResultTests
{
    // Stacks the rows 100 high, as the list's layout group does in the scene.
    class Stack : MonoBehaviour, ILayoutController
    {
        public void SetLayoutHorizontal() { }

        /// <summary>
        /// Child i is placed at y = -100·i and the container grows by 100 per child, so twelve rows
        /// make a 400×1200 list that the scroll test measures against its 600-high viewport.
        /// </summary>
        public void SetLayoutVertical()
        {
            RectTransform rect = (RectTransform)transform;
            for (int i = 0; i < rect.childCount; i++)
            {
                ((RectTransform)rect.GetChild(i)).anchoredPosition = new Vector2(0, -100 * i);
            }
            rect.sizeDelta = new Vector2(400, 100 * rect.childCount);
        }
    }

    /// <summary>
    /// The tint the tests expect on rows that belong to the logged-in player: rows[0] of the cup
    /// scoreboard, standings[1], and the player's own leaderboard row.
    /// </summary>
    static readonly Color Mine = new Color(0.66f, 0.26f, 0.26f);

    /// <summary>
    /// Tour mode is set before any manager is created. Every singleton the dialog reaches (game,
    /// tracks, avatars, FX, in-game UI) exists before Init, which runs last, on the activated
    /// dialog.
    /// </summary>
    internal static HighscoreDialog Dialog()
    {
        GameManager.CurrentGameMode = GameModes.Tour;
        new GameObject("Game").AddComponent<GameManager>();
        new GameObject("Tracks").AddComponent<OnlineTrackHandler>();
        new GameObject("Avatars").AddComponent<AvatarManager>();
        // The single confetti object is the reward effect that the first Judge call is expected to
        // switch on.
        new GameObject("FX").AddComponent<FXHandler>().RewardEffects = new[] { new GameObject("Confetti") };
        Ui.On(Ui.Build<InGameUIManager>("InGameUI"));
        HighscoreDialog dialog = Ui.Build<HighscoreDialog>("Results");
        dialog.HighscoreItemPrefab = Ui.Row<HighscoreItem>("Row");
        dialog.CupStandingPrefab = Ui.Row<CupscoreItem>("Standing");
        TimeAttackResultUI ta = Ui.Build<TimeAttackResultUI>("TA", dialog.transform);
        // Four trophy sprites cover tiers 0 to 3, and three time texts cover tiers 0 to 2, which
        // is the range Judge checks.
        ta.TierTrophieSprites = Ui.Sprites(4);
        ta.TierTimeTexts = Ui.Many<Text>(3, ta.transform);
        dialog.TimeAttackRewardPanel = ta.gameObject;
        dialog.GenericFinishPanel = Ui.Build<GenericFinishPanel>("Finish", dialog.transform).gameObject;
        dialog.ResultPanel = Ui.Build<ResultPanelUI>("Result", dialog.transform).gameObject;
        dialog.MyTracksResultPanel = Ui.Build<MyTracksResultUI>("MyTracks", dialog.transform).gameObject;
        Ui.On(dialog);
        dialog.Init();
        return dialog;
    }

    [Fact]
    public void HighscoreDialogJudgesTourRunsOpensEachFinishPanelAndFillsStripedLists()
    {
        using BackendServer backend = new BackendServer();
        // Logs in with a cup selected, then seeds track t1 with a target time of 30 and an empty
        // static highscore list, so judging starts from a known state.
        Ui.LoginWithCup(backend);
        string me = RaceCentralClient.CurrentPlayer.Id;
        GameManager.selectedTrackTargetTime = 30;
        GameManager.CurrentTrackId = "t1";
        GameManager.HighScores.Clear();
        Ui.SetTour(Ui.Track("t1", RewardTier.Third));
        HighscoreDialog dialog = Dialog();
        TimeAttackResultUI ta = dialog.TimeAttackRewardPanel.GetComponent<TimeAttackResultUI>();
        // Each call reactivates the reward panel and submits one rival best of top. It then checks
        // the coin text, which record notifier is on (neither when notifier is null) and which
        // tier text turns green. Tier 3 lies past the three texts, so no text is green for it.
        void Judge(bool found, float top, float session, string coins, GameObject notifier, int tier)
        {
            GameManagerBackendHandler.FindHighScores = found;
            GameManager.RaceBestLap = session;
            ta.RewardPanel.SetActive(true);
            dialog.CheckPlayerTourResults(new List<BaseHighscore> { Ui.Score("b", top) }, session, 40, 5);
            Assert.Equal(coins, ta.CoinText.text);
            Assert.Equal(new[] { ta.GlobalRecordNotifier, ta.PersonalRecordNotifier }.Select(x => x == notifier), new[] { ta.GlobalRecordNotifier.activeSelf, ta.PersonalRecordNotifier.activeSelf });
            Assert.Equal(Enumerable.Range(0, 3).Select(i => i == tier), ta.TierTimeTexts.Select(x => x.color == Color.green));
        }
        // A session of 28 beats the rival's 29. It earns +150, the global-record notifier and tier
        // 0 with its trophy, and it starts the confetti and the RewardScreen animation.
        Judge(true, 29, 28, "+150", ta.GlobalRecordNotifier, 0);
        Assert.Same(ta.TierTrophieSprites[0], ta.TierImage.sprite);
        Assert.True(FXHandler.instance.RewardEffects[0].activeSelf);
        Assert.Equal("RewardScreen", InGameUIManager.instance.AnimationHandler.RewardScreenAnimator.LastPlayed);
        // A session of 31 is slower than 29 but still earns +100, the personal notifier and tier
        // 1.
        Judge(true, 29, 31, "+100", ta.PersonalRecordNotifier, 1);
        // A session of 45 earns nothing, lights no notifier and lands in tier 3. It hides the
        // reward panel and shows the fourth trophy, and CoinTotalText reads 500.
        Judge(true, 29, 45, "+0", null, 3);
        Assert.False(ta.RewardPanel.activeSelf);
        Assert.Same(ta.TierTrophieSprites[3], ta.TierImage.sprite);
        Assert.Equal("500", ta.CoinTotalText.text);
        // With FindHighScores false, the same 31 earns +0 and lights no notifier, the reward panel
        // stays active, and tier 1 is still marked.
        Judge(false, 29, 31, "+0", null, 1);
        Assert.True(ta.RewardPanel.activeSelf);
        // TimeAttackRewards shows the TA panel without the result panel. LevelUp, with one reward
        // list queued, opens the level-up dialog and hides the TA panel.
        dialog.ShowResultPanel(FinishedRaceType.TimeAttackRewards);
        Assert.True(ta.gameObject.activeSelf && !dialog.ResultPanel.activeSelf);
        UIDialogManager dialogs = Ui.On(Ui.Build<UIDialogManager>("Dialogs"));
        dialogs.LevelUpDialog.SetActive(false);
        UIDialogManager.LevelUpQueue.Clear();
        UIDialogManager.LevelUpQueue.Add(new List<LevelReward>());
        dialog.ShowResultPanel(FinishedRaceType.LevelUp);
        Assert.True(dialogs.LevelUpDialog.activeSelf && !ta.gameObject.activeSelf);

        // The scoreboard shows the best-lap header rather than the cup header and lists a single
        // row, the player's own.
        dialog.ShowResultPanel(FinishedRaceType.TimeAttackScoreboards);
        Assert.False(ta.gameObject.activeSelf);
        ResultPanelUI result = dialog.ResultPanel.GetComponent<ResultPanelUI>();
        Assert.Equal(new[] { true, false }, new[] { result.BestLapHeader.activeSelf, result.CupHeader.activeSelf });
        Assert.Equal(me, dialog.HighscoreList.Items.Cast<HighscoreItem>().Single().Player.Id);
        Assert.True(dialog.ButtonsPanel.activeSelf && dialog.TourProgressPanel.activeSelf);
        // The expected + 1.00 matches the gap between RaceBestLap, still 31 from the last Judge
        // call, and this best of 30.
        GameManager.CurrentPlayerBestLap = 30;
        dialog.ShowResultPanel(FinishedRaceType.MyTracks);
        Assert.True(dialog.MyTracksResultPanel.activeSelf);
        Assert.Equal("+ 1.00", dialog.MyTracksResultPanel.GetComponent<MyTracksResultUI>().LastTimeField.text);

        GenericFinishPanel finish = dialog.GenericFinishPanel.GetComponent<GenericFinishPanel>();
        dialog.ShowResultPanel(FinishedRaceType.CupFinish);
        // With the player listed second of two, the finish panel shows position 2 with the
        // standings button and the new-best notifier. A list holding only the player gives
        // position 1 and hides the button.
        dialog.CheckPlayerCupResults(new List<BaseHighscore> { Ui.Score("b", 30, 100), Ui.Score(me, 30, 120) }, 110);
        Assert.Equal("2", finish.PositionText.text);
        Assert.True(finish.StandingsButton.activeSelf && finish.NewBestNotifier.activeSelf);
        dialog.CheckPlayerCupResults(new List<BaseHighscore> { Ui.Score(me, 30, 90) }, 110);
        Assert.Equal("1", finish.PositionText.text);
        Assert.False(finish.StandingsButton.activeSelf);
        // The panel is hidden first, so the event finish is seen to reopen it with position 3.
        dialog.GenericFinishPanel.SetActive(false);
        dialog.ShowResultPanel(FinishedRaceType.EventFinish);
        dialog.CheckPlayerEventResults(3);
        Assert.True(finish.gameObject.activeSelf && finish.PositionText.text == "3");

        // In cup mode the player is first of three highscores and second of three standings. This
        // checks numbering, time format, striping (images on rows 1 and 2 only, on all standings)
        // and the player's tint in both lists.
        GameManager.CurrentGameMode = GameModes.Cup;
        GameManager.HighScores = new List<BaseHighscore> { Ui.Score(me, 30, 95), Ui.Score("b", 31, 97), Ui.Score("c", 32, 99) };
        GameManager.CupStandingScores = new[] { "b", me, "d" }.Select((id, i) => new CupStandingItem { Player = new Player { Id = id }, Score = 20 - i }).ToList();
        GameManagerBackendHandler.FindHighScores = true;
        dialog.ShowResultPanel(FinishedRaceType.CupScoreboards);
        // The cup scoreboard is expected to leave FindHighScores set and to close the finish
        // panel.
        Assert.True(GameManagerBackendHandler.FindHighScores);
        Assert.False(finish.gameObject.activeSelf);
        HighscoreItem[] rows = dialog.HighscoreList.Items.Cast<HighscoreItem>().ToArray();
        Assert.Equal(new[] { "1", "2", "3" }, rows.Select(x => x.PositionText.text));
        Assert.Equal("1:37:00", rows[1].TimeText.text);
        Assert.Equal(new[] { true, true, false }, rows.Select(x => x.GetComponent<Image>().enabled));
        Assert.Equal(Mine, rows[0].GetComponent<Image>().color);

        CupscoreItem[] standings = dialog.StandingsList.Items.Cast<CupscoreItem>().ToArray();
        Assert.Equal(new[] { "+ 9", "+ 10", "+ 0" }, standings.Select(x => x.RacePointsText.text));
        Assert.Equal(new[] { true, true, true }, standings.Select(x => x.GetComponent<Image>().enabled));
        Assert.Equal(Mine, standings[1].GetComponent<Image>().color);
    }

    [Fact]
    public void LeaderboardFetchesATabOnlyUntilFoundAndScrollsTheGlobalListToThePlayer()
    {
        using BackendServer backend = new BackendServer();
        Ui.LoginWithCup(backend);
        // Menus builds the menu dialogs, so the leaderboard is taken from UIDialogManager rather
        // than created here.
        Ui.Menus();
        LeaderboardDialog board = UIDialogManager.instance.GetDialog<LeaderboardDialog>();
        GameManager.CurrentGameMode = GameModes.Tour;
        GameManager.CurrentTrackId = "map-1";
        bool sent = false;
        // Two laps are posted for map-1. The row later shows 0:32.50, the faster of 33 and 32.5.
        RaceCentralClient.HighscoreApi.SendTourScore("map-1", new List<float> { 33f, 32.5f }, null, r => sent = r.Success);
        BackendServer.Until(() => sent);

        // The wait ends when the fetched global list holds its single row.
        board.SwitchLeaderboard(RaceMenu.TabTypes.GlobalScoreList, true);
        BackendServer.Until(() => board.GlobalScoreList.Items.Count == 1);
        LeaderboardItem row = (LeaderboardItem)board.GlobalScoreList.Items[0];
        Assert.Equal(new[] { "1", RaceCentralClient.CurrentPlayer.Nickname, "0:32.50" }, new[] { row.PositionText.text, row.NameText.text, row.TimeText.text });
        Assert.Equal(Mine, row.GetComponent<Image>().color);
        Assert.Equal(new[] { false, false }, new[] { board.CupRaceList.gameObject.activeSelf, board.PlayerItem.activeSelf });
        // Leaving for the friends tab and coming back must not fetch again: after half a second
        // the global list still holds one row.
        board.SwitchLeaderboard(RaceMenu.TabTypes.FriendScoreList, true);
        board.SwitchLeaderboard(RaceMenu.TabTypes.GlobalScoreList, true);
        BackendServer.RunFramesUntil(() => false, 0.5);
        Assert.Single(board.GlobalScoreList.Items);

        GameManager.CurrentGameMode = GameModes.Cup;
        sent = false;
        // The cup score is sent with the selected cup's ids, so the cup-total tab has the player's
        // standing to list.
        RaceCentralClient.HighscoreApi.SendCupScore("map-1", new List<float> { 33f }, null, CupManager.SelectedCup.CupId, CupManager.SelectedCup.CupPoolId, r => sent = r.Success);
        BackendServer.Until(() => sent);
        board.SwitchLeaderboard(RaceMenu.TabTypes.CupTotalList, true);
        BackendServer.Until(() => board.CupStandingsList.Items.Count == 1);
        Assert.Equal(RaceCentralClient.CurrentPlayer.Nickname, ((CupscoreItem)board.CupStandingsList.Items[0]).NameText.text);

        // Position 11 shows the pinned player item with its number, while position 10 hides it.
        board.SetPlayerScore(true, 11, Ui.Score("x", 40));
        Assert.True(board.PlayerItem.activeSelf && board.PlayerItem.GetComponent<LeaderboardItem>().PositionText.text == "11");
        board.SetPlayerScore(true, 10, Ui.Score("x", 40));
        Assert.False(board.PlayerItem.activeSelf);

        // Stack spaces rows 100 apart and the viewport is 600 high, so the scroll position can be
        // checked once twelve scores arrive with the player at index 8.
        board.GlobalScoreList.gameObject.AddComponent<Stack>();
        board.LeaderboardItemPrefab.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 100);
        board.LeaderboardScrollRect.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 600);
        board.SwitchLeaderboard(RaceMenu.TabTypes.GlobalScoreList, false);
        List<BaseHighscore> scores = Enumerable.Range(0, 12).Select(i => Ui.Score("o" + i, 30 + i)).ToList();
        scores[8].Player.Id = RaceCentralClient.CurrentPlayer.Id;
        // Destroyed objects go only at the end of a frame, so a frame runs before SetScores;
        // otherwise Stack would also count the old rows.
        board.DeleteListScores(true);
        PlayerLoop.RunFrame(1f / 60f);
        board.SetScores(scores, RaceMenu.TabTypes.GlobalScoreList);
        // The expected normalized y, about 0.17, is the position the test ties to the player's row
        // at index 8 of 12.
        Assert.Equal(0.1736f, board.LeaderboardScrollRect.normalizedPosition.y, 3);
        board.DeletePreviousScores((int)RaceMenu.TabTypes.GlobalScoreList);
        // The same frame delay applies here before the child count can reach 0.
        PlayerLoop.RunFrame(1f / 60f);
        Assert.Equal(0, board.GlobalScoreList.transform.childCount);
    }

    [Fact]
    public void MyTracksTrackTestAndSendResultsAndRateBar()
    {
        // Starts from a reset world with only a GameManager and no login.
        PlayerLoop.Reset();
        new GameObject("Game").AddComponent<GameManager>();
        MyTracksResultUI myTracks = Ui.Build<MyTracksResultUI>("MyTracks");
        // A last time of 70.5 against 72 is a new best, so both fields read 1:10.50 and the last
        // time is green. Reversed, the PB stays 1:10.50 and the last time shows the 1.50 gap in
        // yellow.
        myTracks.SetPlayerScores(70.5f, 72f);
        Assert.Equal(new[] { "1:10.50", "1:10.50" }, new[] { myTracks.PBTimeField.text, myTracks.LastTimeField.text });
        Assert.Equal(Color.green, myTracks.LastTimeField.color);
        myTracks.SetPlayerScores(72f, 70.5f);
        Assert.Equal(new[] { "1:10.50", "+ 1.50" }, new[] { myTracks.PBTimeField.text, myTracks.LastTimeField.text });
        Assert.Equal(Color.yellow, myTracks.LastTimeField.color);

        // With the track-editor tutorial flag set, the result is expected to activate the publish
        // tutorial object along with the publish button.
        PlayerPrefs.SetInt("TUTORIAL_TRACKEDITOR_DONE", 1);
        TutorialManager tutorial = Ui.Build<TutorialManager>("Tutorial");
        tutorial.SingleTutorialObjects = new[] { new GameObject("Publish") };
        tutorial.SingleTutorialObjects[0].SetActive(false);
        Ui.On(tutorial);
        // Two cells with types 2 and 1, and a track value of 25 with one card of amount 3. The
        // test expects TrackTypes[1] for the map, gravel sprite 2 on the second cell, a value bar
        // 50 wide of the 200 background, and only the first card text shown.
        GameManager.SendTrackValues = new TrackSendValues { Blocks = "3,2", Rotations = "0,1", Types = "2,1", Decorations = "0,0", TrackValue = 25, TrackValueCards = new List<CardData> { new CardData { Amount = 3 } } };
        GameManager.RaceBestLap = 31.5f;
        TrackEditorResultUI trackTest = Ui.Build<TrackEditorResultUI>("TrackTest");
        trackTest.TrackTypes = Ui.Sprites(2);
        trackTest.TrackValueContainer.CardTexts = Ui.Many<Text>(2, trackTest.transform);
        trackTest.TrackValueContainer.BgBarImage.rectTransform.sizeDelta = new Vector2(200, 10);
        trackTest.MapPreview.Cells = Ui.Many<Image>(2, trackTest.transform);
        trackTest.MapPreview.AsphaltSprites = Ui.Sprites(4);
        trackTest.MapPreview.GravelSprites = Ui.Sprites(4);
        Ui.On(trackTest);
        trackTest.SetTrackTestResults();
        Assert.Same(trackTest.TrackTypes[1], trackTest.MapType.sprite);
        Assert.Same(trackTest.MapPreview.GravelSprites[2], trackTest.MapPreview.Cells[1].sprite);
        Assert.Equal("0:31.50", trackTest.BestLapField.text);
        Assert.True(trackTest.PublishButton.activeSelf && tutorial.SingleTutorialObjects[0].activeSelf);
        Assert.Equal(50f, trackTest.TrackValueContainer.ValueBar.rectTransform.sizeDelta.x);
        Assert.Equal(new[] { true, false }, trackTest.TrackValueContainer.CardTexts.Select(x => x.gameObject.activeSelf));

        // With both types set to 0, opening the send panel over the same preview redraws the
        // second cell with asphalt sprite 2.
        GameManager.SendTrackValues.Types = "0,0";
        Ui.On(Ui.Build<TrackSendStartPanel>("Send", null, p => p.MapPreview = trackTest.MapPreview));
        Assert.Same(trackTest.MapPreview.AsphaltSprites[2], trackTest.MapPreview.Cells[1].sprite);

        new GameObject("Tracks").AddComponent<OnlineTrackHandler>();
        // Tour tracks a and b carry 5 and 20. In MyTracks mode the rate bar is expected at 50 for
        // a and at the full 200 for b. Each check waits 240 frames, four seconds at 60 fps.
        Ui.SetTour(Ui.Track("a", null, 5), Ui.Track("b", null, 20));
        GameManager.CurrentGameMode = GameModes.MyTracks;
        GameManager.CurrentTrackId = "a";
        RateBar rate = Ui.Build<RateBar>("Rate");
        rate.BgBarImage.rectTransform.sizeDelta = new Vector2(200, 10);
        Ui.On(rate);
        rate.UpdateRateBar();
        PlayerLoop.RunFrames(240, 1f / 60f);
        Assert.Equal(50f, rate.MovingBar.rectTransform.sizeDelta.x, 0);
        GameManager.CurrentTrackId = "b";
        rate.UpdateRateBar();
        PlayerLoop.RunFrames(240, 1f / 60f);
        Assert.Equal(200f, rate.MovingBar.rectTransform.sizeDelta.x, 0);
    }
}
