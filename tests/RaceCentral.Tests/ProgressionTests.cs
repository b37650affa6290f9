/*
 * Tests PlayerProgression and its persistence. A stats change is applied locally, played as a
 * sound, held in the delivery cache until the backend confirms it, then saved to PlayerPrefs, and
 * can still be overwritten by values the server pushes. Pushed experience triggers level-ups with
 * their rewards, and a lost SignalR connection starts a timer that freezes the game and opens a
 * popup. DataUtils saves and loads the local player data. Handlers added to static events are
 * removed at the end of each test.
 */
using System.Collections.Generic;
using System.Linq;
using Bellaria.Azure;
using Bellaria.Localization;
using Newtonsoft.Json.Linq;
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Stats over SignalR, level-ups, the lost-connection timer and the saved PlayerData.
/// </summary>
public class ProgressionTests
{
    [Fact]
    public void StatsUpdateIsAppliedSentConfirmedAndOverwrittenByTheServer()
    {
        using BackendServer backend = new BackendServer();
        Ui.Sound();
        backend.Login();
        JObject stored = backend.Server.Store.Players[RaceCentralClient.CurrentPlayer.Id];
        StatsTransaction before = null;
        // The handler receives the amounts from before the change, so before.Coins is expected to
        // be the starting 500.
        PlayerProgression.StatsUpdateHandler statsHandler = (change, oldAmount) => before = oldAmount;
        bool updated = false;
        RaceCentralClient.PlayerUpdateEventHandler playerHandler = player => updated = true;
        PlayerProgression.OnStatsUpdate += statsHandler;
        RaceCentralClient.OnPlayerUpdateEvent += playerHandler;

        // Starting from 500 coins and 10 tickets, this gives 600 coins and 8 tickets.
        StatsTransaction transaction = new StatsTransaction(100, -2, 30, 4);
        PlayerProgression.UpdateStats(transaction, StatsChangeType.UsedCurrency, Item.Retry);
        Assert.Equal(600, PlayerProgression.Coins);
        Assert.Equal(8, PlayerProgression.Tickets);
        Assert.Equal(500, before.Coins);
        Assert.Same(SoundManager.instance.CashRegisterClip, SoundManager.instance.SFXSource.Played.Last());
        // Right after UpdateStats, the transaction is still waiting in the delivery cache and
        // nothing has been saved under PLAYER_DATA yet.
        Assert.Contains(transaction, PlayerProgression.DeliveryCache);
        Assert.Equal("", PlayerPrefs.GetString("PLAYER_DATA"));

        // Once the backend confirms, the transaction leaves the cache, the player update event has
        // fired, the stored player holds 600, and the player data is saved.
        BackendServer.Until(() => !PlayerProgression.DeliveryCache.Contains(transaction));
        Assert.True(updated);
        Assert.Equal(600, (int)stored["Coins"]);
        Assert.NotEqual("", PlayerPrefs.GetString("PLAYER_DATA"));

        // A value the server pushes replaces the local one, even right after a local change.
        backend.Push("Coins", 42);
        BackendServer.Until(() => PlayerProgression.Coins == 42);

        // 5 is added to the 4 league points from the first transaction, giving 9. A cheat change
        // is recorded with the "Debug" change type.
        RaceCentralClient.StatsApi.CheatStats(0, 0, 0, 5);
        BackendServer.Until(() => PlayerProgression.LeaguePoints == 9);
        Assert.Equal("Debug", (string)backend.Server.Store.StatsChanges.Last()["ChangeType"]);

        PlayerProgression.OnStatsUpdate -= statsHandler;
        RaceCentralClient.OnPlayerUpdateEvent -= playerHandler;
    }

    [Fact]
    public void PlayerUpdateCrossingALevelCapGrantsThatLevelsRewardsOnce()
    {
        using BackendServer backend = new BackendServer();
        Ui.Sound();
        backend.Login();
        JObject stored = backend.Server.Store.Players[RaceCentralClient.CurrentPlayer.Id];
        List<List<LevelReward>> levelUps = new List<List<LevelReward>>();
        StatsTransaction granted = null;
        PlayerProgression.LevelUpHandler handler = (rewards, transaction) =>
        {
            levelUps.Add(new List<LevelReward>(rewards));
            granted = transaction;
        };
        PlayerProgression.LevelUpEvent += handler;

        // The store is edited directly so that the next pushed player update also carries 200
        // league points. That update is expected to move the player into league 1.
        stored["LeaguePoints"] = 200;
        // Pushing 100 experience crosses the first level cap. Exactly one level-up follows,
        // granting 1000 coins and 5 tickets.
        backend.Push("Experience", 100);
        BackendServer.Until(() => PlayerProgression.Experience == 100);
        Assert.Single(levelUps);
        Assert.Equal(new[] { LevelRewardType.Money, LevelRewardType.TrackSizeUpgrade, LevelRewardType.Tickets }, levelUps[0].Select(x => x.LevelRewardType));
        Assert.Equal(1000, granted.Coins);
        Assert.Equal(5, granted.Tickets);
        Assert.Equal(1, PlayerProgression.PlayerCurrentLeague);

        // Pushing 250 crosses the next cap, giving a second level-up with 400 coins and a randomly
        // drawn track block.
        backend.Push("Experience", 250);
        BackendServer.Until(() => PlayerProgression.Experience == 250);
        Assert.Equal(2, levelUps.Count);
        Assert.Equal(400, granted.Coins);
        LevelReward block = levelUps[1].Single(x => x.LevelRewardType == LevelRewardType.TrackBlock);
        Assert.Contains(block.TrackBlockSprite, Constants.REWARDBLOCKS);
        // 500 draws are expected to produce exactly the REWARDBLOCKS values. Because the draws are
        // compared sorted and distinct, REWARDBLOCKS must itself be ascending and free of
        // duplicates for this to pass.
        Assert.Equal(Constants.REWARDBLOCKS, Enumerable.Range(0, 500).Select(_ => PlayerProgression.RandomTrackBlockNum()).Distinct().OrderBy(x => x));
        TrackBlockData owned = PlayerProgression.TrackeditorBlocks.Single(x => x.Code == block.TrackBlockSprite && x.Type == block.TrackBlockType);
        // The owned count depends on the block type: a type-0 block is owned 5 times, and any
        // other type once.
        Assert.Equal(block.TrackBlockType == 0 ? 5 : 1, owned.Own);
        Assert.Equal(new[] { 2, 1, 1, 1 }, new[] { PlayerProgression.StreetClassLevel, PlayerProgression.RallyClassLevel, PlayerProgression.RaceClassLevel, PlayerProgression.TrackEditorLevel });

        PlayerProgression.LevelUpEvent -= handler;
    }

    [Fact]
    public void ConnectionLostForSixSecondsFreezesTheGameAndItsPopupResetsToTheMenu()
    {
        using BackendServer backend = new BackendServer();
        BellariaLanguageManager.ChangeLanguage("en");
        // Registers the menu scene's factory so that the reset after the popup can load it.
        SceneManager.RegisterScene("MenuScene", () => new GameObject("Menu"));
        Ui.Popups();
        backend.Login();

        // A reconnect (Closed, then Connected) within the 6 s cancels the timer; a paused game
        // stays frozen.
        GameManager.IsPaused = true;
        Time.timeScale = 0;
        // Reconnecting while connected is expected to close and reopen the connection.
        SignalR.Instance.Connect(MobileApp.CurrentServerAddress);
        BackendServer.Until(() => SignalR.IsConnected);
        // 420 frames of 1/60 s make 7 s, longer than the 6 s timer, and still no popup opens.
        PlayerLoop.RunFrames(420, 1f / 60f);
        Assert.False(PopupManager.instance.IsPopUpOpen);
        Assert.Equal(0, Time.timeScale);

        GameManager.IsPaused = false;
        Time.timeScale = 1;
        // Unscaled time is used because the popup sets the time scale to 0. Unscaled time keeps
        // counting while the game is frozen.
        float stopped = Time.unscaledTime;
        backend.Server.Stop();
        BackendServer.Until(() => PopupManager.instance.IsPopUpOpen, 20);
        Assert.True(Time.unscaledTime - stopped >= 6);
        Assert.Equal(0, Time.timeScale);
        Assert.StartsWith("The connection to the server was lost", PopupManager.instance.CurrentNotification.Text);

        // Closing the popup resets the game, returns to the start menu window and loads the
        // registered MenuScene.
        PopupManager.instance.ClosePopup();
        Assert.True(GameManager.IsReset);
        Assert.Equal(RaceCentral.Enums.Window.StartMenu, GameManager.CurrentWindow);
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LoginLoadsTheSavedPlayerDataOrTheNewPlayerDefaults()
    {
        PlayerLoop.Reset();
        PlayerProgression.PurchasedCars = new List<CarData>();
        // The first load yields the new player's defaults: STREET1 is owned and last used, and
        // there are 54 track blocks.
        DataUtils.LoadPlayerData();
        Assert.Equal("STREET1", PlayerProgression.LastUsedCar);
        Assert.Equal(new[] { "STREET1" }, PlayerProgression.PurchasedCars.Select(x => x.Code));
        Assert.Equal(54, PlayerProgression.TrackeditorBlocks.Count);

        PlayerProgression.PurchasedCars.Add(new CarData() { Code = "RALLY1" });
        PlayerProgression.LastUsedCar = "RALLY1";
        // The arguments give code 5, type 1 and an owned count of 3, as the load below checks.
        PlayerProgression.AddNewTrackBlock(5, 1, 3);
        PlayerProgression.ActiveTour = new ActiveTourData() { MapIds = new[] { "map-1", "map-2" } };
        PlayerProgression.CarRentedEventId = "event-1";
        DataUtils.SavePlayerData();

        // The next session starts from empty progression and loads what was saved.
        PlayerProgression.PurchasedCars = new List<CarData>();
        PlayerProgression.TrackeditorBlocks = new List<TrackBlockData>();
        PlayerProgression.ActiveTour = null;
        PlayerProgression.LastUsedCar = null;
        PlayerProgression.CarRentedEventId = null;
        DataUtils.LoadPlayerData();
        Assert.Equal(new[] { "STREET1", "RALLY1" }, PlayerProgression.PurchasedCars.Select(x => x.Code));
        Assert.Equal("RALLY1", PlayerProgression.LastUsedCar);
        Assert.Equal(3, PlayerProgression.TrackeditorBlocks.Single(x => x.Code == 5 && x.Type == 1).Own);
        Assert.Equal(new[] { "map-1", "map-2" }, PlayerProgression.ActiveTour.MapIds);
        Assert.Equal("event-1", PlayerProgression.CarRentedEventId);
    }
}
