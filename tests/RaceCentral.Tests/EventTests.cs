/*
 * Drives the event flow the way the menu and the race do, against an in-process backend. Menu
 * builds the menu scene's managers, windows and dialogs. LoggedInMenu logs in and waits for the
 * active event and the mailbox. Each test then calls an EventManager entry point and checks state
 * held in GameManager, PlayerProgression, EventManager's statics and the backend store. Waits on
 * the backend go through BackendServer.Until, and scene loads run through PlayerLoop frames.
 */
using System;
using System.Collections.Generic;
using Bellaria.Localization;
using RaceCentral.Azure.Models;
using RaceCentral.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static RaceCentral.Enums;
using Scene = RaceCentral.Enums.Scene;

/// <summary>
/// The event jobs as the menu and the race call them.
/// </summary>
public class EventTests
{
    /// <summary>
    /// One frame at 60 fps; 40 of these, about 0.67 s, is how long the tests run before checking
    /// that a scene change has finished.
    /// </summary>
    const float Frame = 1f / 60f;

    /// <summary>
    /// The menu scene's part: managers, closed windows and dialogs, the online track select, an
    /// empty mailbox.
    /// </summary>
    internal static EventManager Menu()
    {
        GameObject managers = new GameObject("Managers");
        // Each manager is added to the one "Managers" object, and their instances are then reached
        // through static accessors such as GameManager.instance.
        foreach (Type type in new[] { typeof(GameManager), typeof(CarSelectHandler), typeof(TuningManager), typeof(EventBackendHandler), typeof(AvatarManager) })
        {
            managers.AddComponent(type);
        }
        Ui.Sound();
        Ui.Popups();
        // An empty result list lets later waits detect when the login or a refresh replaces the
        // mailbox or adds a result to it.
        GameManager.instance.Mailbox = new Mailbox { EventResults = new List<EventResultData>() };
        Ui.On(Ui.Build<TransitionManager>("Transitions"));

        ScrollRectSnap snap = new GameObject("OnlineTrackSelect").AddComponent<ScrollRectSnap>();
        GameObject view = new GameObject("TrackView");
        view.transform.SetParent(snap.transform);
        snap.Content = Ui.Build<RectTransform>("Panel", view.transform);
        Ui.On(snap.Content);
        // The podium gets three rows, so the tests can check that all three are hidden or shown.
        EventInfo podium = Ui.Build<EventInfo>("EventInfo", null, e => e.PodiumLeaderboardItems = Ui.Many<LeaderboardItem>(3, null));
        BaseMenu[] menus = { Ui.Build<RaceMenu>("RaceMenu", null, m => m.EventInfoUI = podium), Ui.Build<GarageMenu>("Garage") };
        Ui.On(Ui.Build<UIManager>("UI", null, u =>
        {
            u.Menus = menus;
            u.MainMenuTabs = new[] { new GameObject("CareerTab") };
            u.OnlineTrackPanel = snap.Content;
        }));
        // The play button starts disabled, so the first test can show that opening the event is
        // what enables it.
        UIManager.instance.PlayButton.interactable = false;
        // The map preview gets no cells, so drawing a preview has nothing to fill.
        UIManager.instance.OnlinePreview.AddComponent<MapPreviewManager>().Cells = new Image[0];
        UIManager.instance.OnlinePreview.AddComponent<Image>();
        UIManager.instance.OnlinePreview.AddComponent<BoxCollider2D>();

        BaseDialog[] dialogs = { Ui.Build<TransitionDialog>("Transition", null, t => t.Headers = new[] { new GameObject("EventHeader") }), Ui.Build<RetryDialog>("Retry"), Ui.Build<EventResultDialog>("Result"), Ui.Build<PlayerCardDialog>("Card") };
        Ui.On(Ui.Build<UIDialogManager>("Dialogs", null, d => d.Dialogs = dialogs));
        // EventScores is static and lives on between tests, so it is emptied before each menu is
        // built.
        EventManager.EventScores.Clear();
        return managers.AddComponent<EventManager>();
    }

    /// <summary>
    /// The login fetches the backend's active event and the mailbox.
    /// </summary>
    internal static EventManager LoggedInMenu(BackendServer backend)
    {
        // Cleared first so the wait below ends only once this login has fetched an event, not one
        // left by an earlier test.
        EventManager.ActiveEvent = null;
        EventManager events = Menu();
        // The login replaces the mailbox object, so the wait compares against this reference to
        // tell that the fetched mailbox has arrived.
        Mailbox empty = GameManager.instance.Mailbox;
        backend.Login();
        BackendServer.Until(() => EventManager.ActiveEvent != null && GameManager.instance.Mailbox != empty);
        return events;
    }

    static EventPreview TestEvent()
    {
        // The map is built from the first single-player track's block, rotation and type strings.
        MapData map = new MapData { Id = "map-t", BlockCharacters = SinglePlayerMaps.TRACKS[0], RotationCharacters = SinglePlayerMaps.TRACKSROTATION[0], TypeCharacters = SinglePlayerMaps.TRACKSBLOCKTYPE[0] };
        // The event is marked as participated and carries no VehicleData, so opening it uses the
        // fallback car that the second test checks.
        return new EventPreview { EventId = "e", Participated = true, MapPreview = new MapPreview { MapData = map }, TimeLeft = TimeSpan.FromHours(2) };
    }

    [Fact]
    public void OpenEventJoinsTheActiveEventOnTheBackendThenOpensTheRaceMenuWithItsCarAndTrack()
    {
        using BackendServer backend = new BackendServer();
        EventManager events = LoggedInMenu(backend);
        // The remaining time is shown as days and hours, each followed by a space, for the event
        // the backend serves.
        Assert.Equal("1d 23h ", events.GetRemainingEventTime());
        // Joining an event id the backend does not know raises an error popup and leaves the
        // player outside the event.
        EventBackendHandler.instance.JoinEvent("no-event");
        BackendServer.Until(() => PopupManager.instance.IsPopUpOpen);
        Assert.Equal(PopupType.Error, PopupManager.instance.CurrentNotification.Type);
        Assert.False(EventManager.IsParticipatedInEvent);
        RaceMenu race = UIManager.instance.GetMenu<RaceMenu>();
        // A stale score is added so the next step can show that OpenEvent clears the list.
        EventManager.EventScores.Add(new BaseHighscore());

        events.OpenEvent();

        // Clearing happens as soon as OpenEvent is called, before the backend join has answered.
        Assert.Empty(EventManager.EventScores);
        Assert.All(race.EventInfoUI.PodiumLeaderboardItems, x => Assert.False(x.gameObject.activeSelf));
        TransitionDialog transition = UIDialogManager.instance.GetDialog<TransitionDialog>();
        // While the join is pending, the transition dialog shows its event header.
        Assert.True(transition.gameObject.activeSelf && transition.Headers[0].activeSelf);
        BackendServer.Until(() => EventManager.IsParticipatedInEvent);

        Assert.Equal("event-1-pool-1", EventManager.ActiveEvent.EventPoolId);
        Assert.True(race.gameObject.activeSelf && race.EventInfoUI.gameObject.activeSelf);
        Assert.Equal(Window.RaceMenu, GameManager.CurrentWindow);
        Assert.Equal("RALLY1", GameManager.selectedCar.Code);
        Assert.Equal("map-4", GameManager.CurrentTrackId);
        // The online track panel's first child is named after the event's map id.
        Assert.Equal("map-4", UIManager.instance.OnlineTrackPanel.GetChild(0).name);
        Assert.True(UIManager.instance.PlayButton.interactable);
    }

    [Fact]
    public void OpenEventShowsAPendingResultFirstWhoseCloseClaimsItsRewardFallsBackToTheTestCarAndWithoutAnEventGoesToTheCareerTab()
    {
        using BackendServer backend = new BackendServer();
        EventManager events = LoggedInMenu(backend);
        // The player's finished session leaves its result in the mailbox that the event's refresh fetches.
        BackendApiTests.Event(61.5f);
        RaceCentralClient.EventApi.Finish("map-4", place => events.SetEvent(EventManager.ActiveEvent));
        BackendServer.Until(() => GameManager.instance.Mailbox.EventResults.Count == 1);
        // The points are read before the reward is claimed, so the later wait can expect exactly
        // 25 more.
        int leaguePoints = PlayerProgression.LeaguePoints;

        events.OpenEvent();
        EventResultDialog result = UIDialogManager.instance.GetDialog<EventResultDialog>();
        Assert.True(result.gameObject.activeSelf);
        // The 61.5 s session time is shown as 1:01.50.
        Assert.Equal("1:01.50", result.TimeText.text);

        // Closing the dialog claims the reward. Both waits must pass: the local mailbox is empty
        // and the league points have risen by 25.
        result.Close();
        BackendServer.Until(() => GameManager.instance.Mailbox.EventResults.Count == 0 && PlayerProgression.LeaguePoints == leaguePoints + 25);
        // The claim also removes the result from the player's mailbox in the backend store.
        Assert.Empty(backend.Server.Store.Mailboxes[RaceCentralClient.CurrentPlayer.Id]["EventResults"]);
        // With a participated event that has no vehicle, the race menu opens with Street3, which
        // has 14 turn-speed upgrades.
        EventManager.ActiveEvent = TestEvent();
        events.OpenEvent();
        Assert.True(UIManager.instance.GetMenu<RaceMenu>().gameObject.activeSelf);
        Assert.Equal("Street3", GameManager.selectedCar.Code);
        Assert.Equal(14, GameManager.selectedCar.TurnSpeedUpgrades);

        // With no active event, OpenEvent shows the main menu's career tab instead and leaves the
        // race menu closed.
        EventManager.ActiveEvent = null;
        events.OpenEvent();
        Assert.True(UIManager.instance.MainMenu.activeSelf && UIManager.instance.MainMenuTabs[0].activeSelf);
        Assert.False(UIManager.instance.GetMenu<RaceMenu>().gameObject.activeSelf);

        // A claim the backend refuses shows its error and keeps the result.
        GameManager.instance.Mailbox.EventResults.Add(new EventResultData { RewardData = new RewardData { RewardId = "unknown" } });
        // A pending result again opens the dialog first; its reward id is one the backend refuses.
        events.OpenEvent();
        result.Close();
        BackendServer.Until(() => PopupManager.instance.IsPopUpOpen);
        Assert.Equal(PopupType.Error, PopupManager.instance.CurrentNotification.Type);
        // The refused result stays in the local mailbox.
        Assert.Single(GameManager.instance.Mailbox.EventResults);
    }

    [Fact]
    public void StartCheckEventOffersThePaidRetryOnACompletedMapAndStartEventTakesTheTicketAndLeavesForTheRace()
    {
        using BackendServer backend = new BackendServer();
        EventManager events = LoggedInMenu(backend);
        // The game scene is registered with a factory so the scene load at the end of the test can
        // complete.
        SceneManager.RegisterScene("GameScene", () => new GameObject("Race"));
        // A map that is already completed makes StartCheckEvent offer the retry dialog instead of
        // starting at once.
        EventManager.ActiveEvent.MapPreview.IsCompleted = true;

        events.StartCheckEvent();
        RetryDialog retry = UIDialogManager.instance.GetDialog<RetryDialog>();
        Assert.True(retry.gameObject.activeSelf && retry.PayButton.interactable);
        // The fee shown is one ticket, and paying it leaves 9 tickets.
        Assert.Equal("1", retry.FeeText.text);
        retry.PayButton.onClick.Invoke();

        Assert.Equal(9, PlayerProgression.Tickets);
        // The three track arrays are filled from the event map's block, rotation and type data.
        Assert.Equal(new[] { 3, 2, 2, 3, 1, 18, 18, 1, 1, 18, 18, 1, 3, 2, 2, 3 }, GameManager.Track);
        Assert.Equal(new[] { 0, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 3, 1, 1, 2 }, GameManager.Track_rotates);
        Assert.Equal(new[] { 0, 1, 0, 1, 1, 2, 2, 0, 0, 2, 2, 1, 1, 0, 1, 0 }, GameManager.Track_Block_Type);
        Assert.Equal(GameModes.Event, GameManager.CurrentGameMode);
        Assert.Equal(Window.InGame, GameManager.CurrentWindow);
        // Leaving for the race plays the transition's CloseScene animation, and the scene switch
        // finishes after 40 frames.
        Assert.Equal("CloseScene", TransitionManager.instance.TransitionAnimator.LastPlayed);
        PlayerLoop.RunFrames(40, Frame);
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal(Scene.GameScene, GameManager.CurrentScene);
    }

    [Fact]
    public void WithTooFewTicketsBothRetryChoicesAreFreeAndANewMapStartsWithoutTheDialog()
    {
        using BackendServer backend = new BackendServer();
        EventManager events = LoggedInMenu(backend);
        // Subtracting the current ticket count brings tickets to exactly 0.
        PlayerProgression.UpdateStats(new StatsTransaction(0, -PlayerProgression.Tickets, 0, 0));
        EventManager.ActiveEvent.MapPreview.IsCompleted = true;

        events.StartCheckEvent();
        RetryDialog retry = UIDialogManager.instance.GetDialog<RetryDialog>();
        // With too few tickets the pay button is disabled. Invoking its click directly still
        // charges nothing, so tickets stay at 0.
        Assert.False(retry.PayButton.interactable);
        retry.PayButton.onClick.Invoke();
        Assert.Equal(0, PlayerProgression.Tickets);

        // The window is set back to the race menu so the next start can be seen moving it to
        // InGame.
        GameManager.CurrentWindow = Window.RaceMenu;
        EventManager.ActiveEvent.MapPreview.IsCompleted = false;
        events.StartCheckEvent();
        Assert.False(retry.gameObject.activeSelf);
        Assert.Equal(Window.InGame, GameManager.CurrentWindow);
        // Starting a new map skips the dialog and marks the map as completed.
        Assert.True(EventManager.ActiveEvent.MapPreview.IsCompleted);
    }

    [Fact]
    public void SetGaragePricesTheEventCarAndRentCarPaysAndUpdatesTheGarage()
    {
        using BackendServer backend = new BackendServer();
        EventManager events = LoggedInMenu(backend);
        GarageMenu garage = UIManager.instance.GetMenu<GarageMenu>();
        CarSelectHandler.instance.SetCarValues(new Car(), EventManager.ActiveEvent.VehicleData);
        // Removing RALLY1 from the player's cars means the event car has to be rented.
        PlayerProgression.PurchasedCars.RemoveAll(x => x.Code == "RALLY1");

        events.SetGarage();
        Assert.Equal("RALLY1", GameManager.selectedCar.Code);
        // A car the player does not own is priced at 2, in performance class 1.
        Assert.Equal(2, GameManager.selectedCar.Cost);
        Assert.Equal(1, GameManager.selectedCar.CarPerformanceClass);

        events.RentCar();
        // Renting costs the price of 2, so 500 coins become 498. Afterwards the rent button is
        // disabled and play is enabled.
        Assert.Equal(498, PlayerProgression.Coins);
        Assert.True(EventManager.IsCarRentedInEvent);
        Assert.Equal("2", garage.PriceText.text);
        Assert.False(garage.RentButton.interactable);
        Assert.True(garage.PlayButton.interactable);

        PlayerProgression.PurchasedCars.Add(new CarData { Code = "RALLY1" });
        // Once the car is owned with 14 upgrades in grip, top speed and turn speed, SetGarage
        // prices it at 0 and places it in class 5.
        CarSelectHandler.instance.SetCarValues(new Car(), new VehicleData { Code = "RALLY1", GripUpgrades = 14, TopSpeedUpgrades = 14, TurnSpeedUpgrades = 14 });
        events.SetGarage();
        Assert.Equal((0, 5), (GameManager.selectedCar.Cost, GameManager.selectedCar.CarPerformanceClass));

        // Without event vehicle data, the garage falls back to Street3 at a cost of 2.
        EventManager.ActiveEvent.VehicleData = null;
        events.SetGarage();
        Assert.Equal(("Street3", 2), (GameManager.selectedCar.Code, GameManager.selectedCar.Cost));
    }

    [Fact]
    public void EventEndReturnsEventMenusToTheCareerTabAndEndsARunningEventRace()
    {
        PlayerLoop.Reset();
        // English is chosen so that the ended-event popup text below can be compared.
        BellariaLanguageManager.ChangeLanguage("en");
        EventManager events = Menu();
        UIManager.instance.ToggleWindow<RaceMenu>();
        GameManager.CurrentGameMode = GameModes.Event;
        GameManager.CurrentWindow = Window.InGame;
        // During a race (window InGame), EventEndMainMenu does not open the main menu. From the
        // garage it does.
        events.EventEndMainMenu(null);
        Assert.False(UIManager.instance.MainMenu.activeSelf);
        GameManager.CurrentWindow = Window.GarageMenu;
        events.EventEndMainMenu(null);
        Assert.True(UIManager.instance.MainMenu.activeSelf);

        InGameHUD hud = Ui.Build<InGameHUD>("HUD");
        Ui.On(Ui.Build<InGameUIManager>("InGameUI", null, m => m.HUD = hud));
        hud.EventPausePanel.SetActive(true);
        SceneManager.RegisterScene("MenuScene", () => new GameObject("Menu"));
        GameManager.CurrentScene = Scene.GameScene;
        GameManager.IsPaused = true;
        GameManager.isRaceFinish = false;
        // The race is set up as paused and unfinished, so InGameEnd can be seen finishing the race
        // and unpausing it.
        Time.timeScale = 0;

        events.InGameEnd(null);
        Assert.True(GameManager.isRaceFinish);
        Assert.Equal("The event has ended.", PopupManager.instance.CurrentNotification.Text);
        // Closing the popup hides the event pause panel, unpauses the game and queues the menu
        // scene, which has loaded after 40 frames.
        PopupManager.instance.ClosePopup();
        Assert.False(hud.EventPausePanel.activeSelf || GameManager.IsPaused);
        Assert.Equal(Scene.MenuScene, GameManager.NextScene);
        PlayerLoop.RunFrames(40, Frame);
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
    }
}
