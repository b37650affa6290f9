/*
 * Runs jobs that cross several systems: an editor grid for a returning player, the tour markers
 * fed by online tracks, and level-up rewards paid out to both the client and the backend store.
 * Each test sets up its parts, logs in to the in-process backend, waits with BackendServer.Until,
 * then checks state on both sides.
 */
using System.Linq;
using Bellaria.Localization;
using Newtonsoft.Json.Linq;
using RaceCentral.Azure.Models;
using RaceCentral.Trackeditor;
using RaceCentral.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs whose parts the program itself has to start, set or hand on: editor, level-up, menu,
/// tours.
/// </summary>
public class JoinTests
{
    [Fact]
    public void Editor_AReturningLevel8PlayerKeepsItsLevelsAndItsGridTakesTrackAndDecorationBlocks()
    {
        using BackendServer backend = new BackendServer();
        // A stored experience of 2500 on this device id gives class levels 5, 3, 1 and editor
        // level 4 on login.
        backend.Server.Store.LoginDevice("returning")["Experience"] = 2500;
        PlayerPrefs.SetString("DEVICE_ID", "returning");
        backend.Login();
        Assert.Equal(new[] { 5, 3, 1, 4 }, new[] { PlayerProgression.StreetClassLevel, PlayerProgression.RallyClassLevel, PlayerProgression.RaceClassLevel, PlayerProgression.TrackEditorLevel });

        TrackEditorTests editor = new TrackEditorTests();
        editor.Editor();
        TrackEditorManager tem = editor.tem;
        // Decoration blocks are pointed at the asphalt parent, so all of them land in the grid
        // that tem.track describes.
        tem.trackBlocksTransDecoration = tem.trackBlocksTransAsphalt;
        // Level 4 of 5 opens the first 5/6 of the 9 cells, 0 to 6.
        foreach ((int cell, int type) in new[] { (0, 0), (6, 2), (7, 2) })
        {
            tem.selectBlock(5, type);
            editor.Press(cell);
            editor.Release(cell, cell);
        }
        Assert.Equal(new[] { 5, 5, 18, 0, 2 }, new[] { tem.track[0], tem.track[6], tem.track[7], tem.track_block_type[0], tem.track_block_type[6] });
        // After two type-2 blocks of kind 5 have been placed, three remain.
        Assert.Equal(3, tem.BlockUsingHandler.GetRemainingBlocks(5, 2));
    }

    [Fact]
    public void Tours_AFreshBackendsTourMarkersShowTheirMapsCreator()
    {
        using BackendServer backend = new BackendServer();
        Ui.SetTour();
        new GameObject("Tracks").AddComponent<OnlineTrackHandler>();
        backend.Login();
        // The wait lasts until the online track list has loaded, because the tour markers are
        // built from it.
        BackendServer.Until(() => OnlineTrackHandler.NumOfTracks > 0);
        GameManager.CurrentGameMode = RaceCentral.Enums.GameModes.Tour;
        TourInfo info = Ui.Menus().TourInfoUI;
        info.RaceMarkerPrefab = Ui.Row<ProgressPanelRaceMarker>("Marker");
        info.TierTrophieSprites = Ui.Sprites(4);
        Ui.On(info);
        // Clicking the second button on the progression panel shows its map's creator.
        info.ProgressionPanel.GetComponentsInChildren<Button>()[1].onClick.Invoke();
        Assert.Equal("Trackmaker", info.TrackCreatorNameText.text);
    }

    [Fact]
    public void LevelUp_AddsItsCoinsAndTicketsOnceAndShowsItsRewardCards()
    {
        using BackendServer backend = new BackendServer();
        Ui.Sound();
        // LevelUpQueue is static, so it is emptied before this test queues its own level-up.
        UIDialogManager.LevelUpQueue.Clear();
        UIDialogManager dialogs = Ui.Build<UIDialogManager>("Dialogs");
        dialogs.LevelUpDialog.SetActive(false);
        Ui.On(dialogs);
        backend.Login();
        JObject stored = backend.Server.Store.Players[RaceCentralClient.CurrentPlayer.Id];
        backend.Push("Experience", 100);
        // Pushing 100 experience triggers a level-up. The wait ends once the stored coins rise
        // above 500 and the delivery cache is empty.
        BackendServer.Until(() => (int)stored["Coins"] > 500 && PlayerProgression.DeliveryCache.Count == 0);
        // The rewards are paid only once: 500 + 1000 coins and 10 + 5 tickets give 1500 and 15,
        // locally and in the store alike.
        PlayerLoop.RunFrames(30, 1f / 60f);
        Assert.Equal(new[] { 1500, 15, 1500, 15 }, new[] { PlayerProgression.Coins, PlayerProgression.Tickets, (int)stored["Coins"], (int)stored["Tickets"] });

        BellariaLanguageManager.ChangeLanguage("en");
        // The prefab's back side starts hidden, so the shown state of each card comes from
        // CheckLevelUpQueue.
        dialogs.RewardCardPrefab.CardBackSide.SetActive(false);
        dialogs.CheckLevelUpQueue();
        RewardCardItem[] cards = dialogs.RewardCardList.Items.Cast<RewardCardItem>().ToArray();
        Assert.Equal(new[] { "Coins", "A bigger track grid", "Tickets" }, cards.Select(c => c.RewardDescriptionText.text));
        Assert.Equal(new[] { "+1000", "", "+5" }, cards.Select(c => c.ValueField.text));
        PlayerLoop.RunFrames(30, 0.02f);
        // After 30 frames of 0.02 s, only the first card's back side is active.
        Assert.Equal(new[] { true, false, false }, cards.Select(c => c.CardBackSide.activeSelf));
    }
}
