/*
 * Tracks the one active event and carries the player from choosing it to racing on its track.
 * SetEvent stores the event in static state, stamps the refresh time and fetches the mailbox.
 * OpenEvent then does one of three things: it shows a pending event result, sends a player who has
 * not joined through JoinEvent (ParticipateInEvent marks the join and calls OpenEvent again), or
 * opens the race menu with the event's map and car. StartCheckEvent decides whether a retry costs
 * tickets and hands off to StartEvent, which decodes the map strings into the GameManager track
 * arrays and switches to the game scene. Static fields cache the player's session position, best
 * lap and score lists.
 */
using Bellaria;
using Bellaria.Azure;
using Bellaria.GhostSystem;
using RaceCentral.Azure.Models;
using static RaceCentral.Enums;
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using RaceCentral.UI;
using Bellaria.Localization;

public class EventManager : MonoBehaviour
{
    /// <summary>
    /// Cached instance, filled on first access through Instance.
    /// </summary>
    private static EventManager _instance = null;

    #region Public Properties

    /// <summary>
    /// Nullable so that "no position yet" differs from every real rank; ResetCachedPlayerScores
    /// sets this back to null, the best lap to 0 and the lap id to an empty string.
    /// </summary>
    public static int? CurrentPlayerEventSessionPosition;
    public static float CurrentPlayerEventSessionBestLap;
    /// <summary>
    /// Sent with the ghost upload in SendGhostAsyncCallback to tie the ghost to this lap.
    /// </summary>
    public static string CurrentPlayerEventSessionBestLapId;

    /// <summary>
    /// A listképpen visszakapott eredményeket tartalmazza.
    /// </summary>
    public static List<BaseHighscore> EventScores = new List<BaseHighscore>();

    /// <summary>
    /// Versenyzés közben lekért eredmények.
    /// </summary>
    public static List<BaseHighscore> EventSessionScores;

    /// <summary>
    /// A versenyeztetés közben lekért közelitőleges eredményeket tartalmazza, amik a <see cref="CurrentPlayerEventSessionPosition"/> körülől lekértek.
    /// </summary>
    public static List<ScoreboardItem> EventSessionMiniScoreboard = new List<ScoreboardItem>();

    #endregion

    /// <summary>
    /// Searches the loaded scene for an EventManager on first access and caches it. It returns null
    /// if none exists; a destroyed instance compares equal to null in Unity, so the search runs
    /// again.
    /// </summary>
    public static EventManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<EventManager>();
            }
            return _instance;
        }
    }

    #region Properties

    /// <summary>
    /// Get Current Active Event or null if there is no active event.
    /// </summary>
    public static EventPreview ActiveEvent { get; set; }

    /// <summary>
    /// Igaz, ha van aktív esemény és a játékos már részt vesz benne.
    /// </summary>
    public static bool IsParticipatedInEvent
    {
        get
        {
            bool result = false;
            if (ActiveEvent != null && ActiveEvent.Participated)
            {
                result = true;
            }
            return result;
        }
    }
    /// <summary>
    /// True only when the event id stored by RentCar matches the active event, so a rental counts
    /// for one event and no longer applies once another event becomes active.
    /// </summary>
    public static bool IsCarRentedInEvent
    {
        get
        {
            bool result = false;
            if (ActiveEvent != null && ActiveEvent.EventId == PlayerProgression.CarRentedEventId)
            {
                result = true;
            }
            return result;
        }
    }

    /// <summary>
    /// Gives is there an active Event status. True if there is an active event and false if there is no valid active event.
    /// </summary>
    public bool IsEvent
    {
        get
        {
            if (ActiveEvent != null)
            {
                return true;
            }
            return false;
        }
    }

    #endregion

    /// <summary>
    /// Real time in seconds since startup at which ActiveEvent.TimeLeft was last set;
    /// GetRemainingEventTime subtracts the time elapsed since this point. SetEvent and SetTimeLeft
    /// both update it.
    /// </summary>
    public float EventRefreshTime;

    /// <summary>
    /// Sets active event on EventManager singleton.
    /// </summary>
    /// <param name="paramEvent"></param>
    public void SetEvent(EventPreview paramEvent)
    {
        ActiveEvent = paramEvent;
        // Written through Instance, which is this same object while the scene holds a single
        // EventManager.
        Instance.EventRefreshTime = Time.realtimeSinceStartup;

        // Lekérjük a küldetés/esemény típusú üzeneteket
        RaceCentralClient.MailboxApi.GetMessages(GetMessagesCallback);
    }

    /// <summary>
    /// The mailbox stored here is what OpenEvent reads for pending event results; a failed request
    /// is shown as a fatal error and the previous mailbox is left in place.
    /// </summary>
    private void GetMessagesCallback(Result<Mailbox> response)
    {
        if (response.Success)
        {
            // Sikeres előkérdezés
            GameManager.instance.Mailbox = response.Data;
        }
        else
        {
            // Hibás lekérdezés
            ErrorManager.ShowFatalError(response.Error.Message);
        }
    }

    /// <summary>
    /// Sends Participation requirement to server for Active Event and gets new Map for the event. Also shows transition.
    /// </summary>
    public void JoinEvent()
    {
        // Drops the score list of any earlier event before joining a new one.
        ResetCachedEventScoreList();

        UIManager.instance.GetMenu<RaceMenu>().EventInfoUI.ResetEventInfo();
        UIDialogManager.instance.ToggleTransition().Init(TransitionDialog.HeaderType.Event, 1, 1.5f);
        // Only sends the request; JoinEvent returns without waiting for the backend reply.
        EventBackendHandler.instance.JoinEvent(ActiveEvent.EventId);
    }

    /// <summary>
    /// After server gave response for participation request, event preview object gets EventPoolId from server and Activated.
    /// After that event will be opened
    /// </summary>
    /// <param name="eventPoolId"></param>
    public void ParticipateInEvent(string eventPoolId)
    {
        // Participated must be set before OpenEvent runs, otherwise OpenEvent would take the
        // not-participated branch and call JoinEvent again.
        ActiveEvent.Participated = true;
        ActiveEvent.EventPoolId = eventPoolId;
        OpenEvent();
    }
    public void Refresh(MapPreview mapPreview)
    {

    }

    /// <summary>
    /// Example: TimeLeft is 2 hours and the last refresh was 30 minutes ago, so the difference is
    /// smaller and one and a half hours goes to GetTimeFormat. Once more time has passed than
    /// TimeLeft, "0h 0m" is shown instead of a negative span; with no event the localized
    /// unavailable text is returned.
    /// </summary>
    public string GetRemainingEventTime()
    {
        string remainingTime = string.Empty;
        TimeSpan diffTimeSpan = TimeSpan.FromSeconds(Time.realtimeSinceStartup - EventRefreshTime);
        if (ActiveEvent != null)
        {
            if (diffTimeSpan > ActiveEvent.TimeLeft)
            {
                remainingTime = "0h 0m";
            }
            else
            {
                remainingTime = Utilities.GetTimeFormat(ActiveEvent.TimeLeft - diffTimeSpan, 2);
            }
        }
        else
        {
            remainingTime = BellariaLanguageManager.GetText("UI.EventUnavailable");
        }
        return remainingTime;
    }

    /// <summary>
    /// Checks if player need a ticket to retry event or not.
    /// if player has enough ticket, player should pay a ticket to retry
    /// if player needs a ticket but don't have enough ticket can play free
    /// if player hasn"t played the event can play free
    /// if player has no need to buy ticket can play free
    /// </summary>
    public void StartCheckEvent()
    {
        // Only a map already raced can cost a ticket. StartEvent sets IsCompleted, so the first
        // start is free and later starts go through the retry dialog.
        if (ActiveEvent.MapPreview.IsCompleted)
        {
            // With enough tickets, the first dialog action charges EventRetryFee and the second
            // starts for free; the flag true and the fee are passed to the dialog.
            if (PlayerProgression.Tickets >= RaceCentralClient.Config.EventRetryFee)
            {
                UIDialogManager.instance.ToggleRetry(
                    () => { StartEvent(RaceCentralClient.Config.EventRetryFee); },
                    () => { StartEvent(0); },
                    true,
                    RaceCentralClient.Config.EventRetryFee
                    );
            }
            else
            {
                // Without enough tickets both dialog actions start for free, and the flag false is
                // passed instead.
                UIDialogManager.instance.ToggleRetry(() => { StartEvent(0); }, () => { StartEvent(0); }, false, RaceCentralClient.Config.EventRetryFee);
            }
        }
        else
        {
            StartEvent(0);
        }
    }

    /// <summary>
    /// Start active event
    /// </summary>
    public void StartEvent(int ticketCost = 0)
    {
        // The ticket cost is taken as the second value of the stats transaction; a cost of zero or
        // below changes no stats.
        if (ticketCost > 0)
        {
            PlayerProgression.UpdateStats(new StatsTransaction(0, -ticketCost, 0, 0), StatsChangeType.UsedCurrency, Item.Retry);
        }

        GameManager.CurrentTrackId = ActiveEvent.MapPreview.MapData.Id;
        // Map data arrives as comma-separated integer strings, one entry per track cell.
        string[] blockChars = Utilities.GetListFromCommaSeparated(ActiveEvent.MapPreview.MapData.BlockCharacters);
        string[] rotationChars = Utilities.GetListFromCommaSeparated(ActiveEvent.MapPreview.MapData.RotationCharacters);
        string[] typeChars = Utilities.GetListFromCommaSeparated(ActiveEvent.MapPreview.MapData.TypeCharacters);
        GameManager.selectedTrackTargetTime = 0;

        // The loops run to the length of the GameManager arrays, not the parsed lists. A list with
        // fewer entries throws an index exception, and a non-numeric entry throws a format
        // exception, before the scene switch happens.
        for (int i = 0; i < GameManager.Track.Length; i++)
        {
            GameManager.Track[i] = int.Parse(blockChars[i]);
        }
        for (int i = 0; i < GameManager.Track_rotates.Length; i++)
        {
            GameManager.Track_rotates[i] = int.Parse(rotationChars[i]);
        }

        for (int i = 0; i < GameManager.Track_Block_Type.Length; i++)
        {
            GameManager.Track_Block_Type[i] = int.Parse(typeChars[i]);
        }

        GameManager.CurrentGameMode = GameModes.Event;

        UIDialogManager.instance.ClosePlayerCard();

        // Marked completed before the race is driven, so the next StartCheckEvent treats any start
        // as a retry.
        ActiveEvent.MapPreview.IsCompleted = true;

        GameManager.PreviousWindow = GameManager.CurrentWindow;
        GameManager.CurrentWindow = Window.InGame;
        GameManager.NextScene = Scene.GameScene;
        TransitionManager.instance.CloseScene();
        PopupManager.instance.CloseAllPopups();
    }

    public void OpenEvent()
    {
        // Pending event results take priority: the first result is shown and the event is not
        // opened in this call. This needs Mailbox to be set, which happens only after a successful
        // GetMessagesCallback.
        if (GameManager.instance.Mailbox.EventResults.Count > 0)
        {
            UIDialogManager.instance.ToggleEventResult(GameManager.instance.Mailbox.EventResults[0]);
        }
        else
        {

            GameManager.CurrentGameMode = GameModes.Event;

            if (ActiveEvent != null)
            {
                if (ActiveEvent.Participated)
                {
                    GameManager.instance.ResetHighscoreList();
                    GameManager.PreviousWindow = GameManager.CurrentWindow;
                    GameManager.CurrentWindow = Window.RaceMenu;
                    UIManager.instance.ToggleWindow<RaceMenu>();
                    UIManager.instance.GetMenu<RaceMenu>().Init();
                    SetActiveMapPreview();

                    // An event without vehicle data falls back to the fixed car from GetTestCar
                    // (14 of each upgrade, code Street3); SetGarage uses the same fallback.
                    if (ActiveEvent.VehicleData != null)
                    {
                        CarSelectHandler.instance.SetCarValues(new Car(), ActiveEvent.VehicleData);
                    }
                    else
                    {
                        Debug.Log("Not Found Car.. Set TestCar!");
                        CarSelectHandler.instance.SetCarValues(new Car(), GetTestCar());
                    }
                    UIManager.instance.SelectTrack(ActiveEvent.MapPreview.MapData.Id);
                    UIManager.instance.PlayButton.interactable = true;
                }
                else
                {
                    // Not joined yet: JoinEvent sends the request, and once ParticipateInEvent
                    // runs it comes back here through OpenEvent.
                    JoinEvent();
                }
            }
            else
            {
                // With no active event the player is sent to the Career tab.
                UIManager.instance.ToggleMainMenu(MenuTabTypes.Career);
            }

        }
    }

    /// <summary>
    /// Rebuilds the online track carousel with a single preview for the event's map and centres the
    /// scroll bar on it. The panel is found by its scene path.
    /// </summary>
    private void SetActiveMapPreview()
    {
        Transform panel = GameObject.Find("OnlineTrackSelect/TrackView/Panel").GetComponent<Transform>();
        float centerX = 0;

        for (int i = 0; i < panel.childCount; i++)
        {
            Destroy(panel.GetChild(i).gameObject);
        }

        // A one-element array, since an event has exactly one map; ScrollRectSnap receives it
        // through SetObjectsTransforms.
        RectTransform[] rectTransforms = new RectTransform[1];
        panel.parent.parent.GetComponent<ScrollRectSnap>().SetBarXposition(0);

        float trackPositionX = 0;

        GameObject go = Instantiate(UIManager.instance.OnlinePreview);
        go.transform.SetParent(panel);
        go.name = ActiveEvent.MapPreview.MapData.Id;

        MapPreviewManager manager = go.GetComponent<MapPreviewManager>();

        rectTransforms[0] = go.GetComponent<RectTransform>();

        UIManager.instance.OnlineTrackPanel.parent.parent.GetComponent<ScrollRectSnap>().SetObjectScaleWithDistance(go.transform, trackPositionX);

        go.GetComponent<RectTransform>().anchoredPosition = new Vector2(trackPositionX, 0f);

        manager.SetMapPreview(ActiveEvent.MapPreview.MapData, null);

        // centerX stays 0 unless the preview's name equals CurrentTrackId. The preview sits at x 0
        // either way, so the bar ends at 0.
        if (go.name.Equals(GameManager.CurrentTrackId))
        {
            centerX = go.GetComponent<RectTransform>().anchoredPosition.x;
        }

        // The image stays hidden while the snap component receives its transforms; it is shown
        // again at the end together with the collider.
        go.GetComponent<Image>().enabled = false;

        GameManager.CurrentTrackId = ActiveEvent.MapPreview.MapData.Id;

        panel.parent.parent.GetComponent<ScrollRectSnap>().SetObjectsTransforms(rectTransforms);

        panel.parent.parent.GetComponent<ScrollRectSnap>().SetBarXposition(-centerX);

        rectTransforms[0].GetComponent<Image>().enabled = true;
        rectTransforms[0].GetComponent<BoxCollider2D>().enabled = true;
    }

    /// <summary>
    /// Builds a local event from the first built-in single-player map, with participation already
    /// set, 100 hours left and the fallback car.
    /// </summary>
    private EventPreview GetTestEvent()
    {
        EventPreview eventPreview = new EventPreview();
        MapPreview mapPreview = new MapPreview();
        mapPreview.MapData = new MapData();
        mapPreview.MapData.BlockCharacters = SinglePlayerMaps.TRACKS[0];
        mapPreview.MapData.RotationCharacters = SinglePlayerMaps.TRACKSROTATION[0];
        mapPreview.MapData.TypeCharacters = SinglePlayerMaps.TRACKSBLOCKTYPE[0];

        eventPreview.EventId = "000";
        eventPreview.Name = "TEEST!";
        eventPreview.MapPreview = mapPreview;
        eventPreview.Participated = true;
        eventPreview.TimeLeft = new TimeSpan(100, 0, 0);

        eventPreview.VehicleData = GetTestCar();

        return eventPreview;
    }

    private VehicleData GetTestCar()
    {
        return new VehicleData()
        {
            GripUpgrades = 14,
            TopSpeedUpgrades = 14,
            TurnSpeedUpgrades = 14,
            Code = "Street3"
        };
    }


    /// <summary>
    /// Returns to the Career tab only when the player is in the race or garage menu in event mode;
    /// other windows are left alone.
    /// </summary>
    public void EventEndMainMenu(EventPreview newEventPreview)
    {
        if (GameManager.CurrentWindow == Window.RaceMenu && GameManager.CurrentGameMode == GameModes.Event
           || GameManager.CurrentWindow == Window.GarageMenu && GameManager.CurrentGameMode == GameModes.Event)
        {
            if (UIManager.instance != null)
            {
                UIManager.instance.ToggleMainMenu(MenuTabTypes.Career);
            }
        }
    }

    public void SendCurrentSessionScores()
    {

    }

    /// <summary>
    /// Stops a race in progress when the event ends by setting isRaceFinish and showing the
    /// localized EventEnded notice. Its button runs BackToMainMenu, or BackToMenuButton while the
    /// game is paused.
    /// </summary>
    public void InGameEnd(EventPreview newEventPreview)
    {
        if (GameManager.CurrentScene == Scene.GameScene && GameManager.CurrentGameMode == GameModes.Event)
        {
            GameManager.isRaceFinish = true;
            if (!GameManager.IsPaused)
            {
                PopupManager.ShowNotification(string.Empty, BellariaLanguageManager.GetText("Common.EventEnded"), PopupType.Information, InGameUIManager.instance.BackToMainMenu);
            }
            else
            {
                PopupManager.ShowNotification(string.Empty, BellariaLanguageManager.GetText("Common.EventEnded"), PopupType.Information, InGameUIManager.instance.BackToMenuButton);
            }
        }
    }

    /// <summary>
    /// Resets the refresh timestamp together with TimeLeft so the countdown in
    /// GetRemainingEventTime starts from the new value; with no active event the call is ignored.
    /// </summary>
    public void SetTimeLeft(TimeSpan timeLeft)
    {
        if (ActiveEvent != null)
        {
            EventRefreshTime = Time.realtimeSinceStartup;
            ActiveEvent.TimeLeft = timeLeft;
        }
    }

    /// <summary>
    /// The car code must be set first, because SetRentCost compares it against the purchased cars.
    /// </summary>
    public void SetGarage()
    {
        // Without vehicle data from the event, the fixed car from GetTestCar is used, as in OpenEvent.
        GameManager.selectedCar.Code = (ActiveEvent.VehicleData ?? GetTestCar()).Code;
        SetRentCost();
        GameManager.selectedCar.CarPerformanceClass = TuningManager.instance.GetCarPerformanceClass(-1, -1, -1);

    }

    /// <summary>
    /// Records the rental against this event for IsCarRentedInEvent and deducts Cost as the first
    /// stats value; the cost is 0 when SetRentCost found the car among purchased ones.
    /// </summary>
    public void RentCar()
    {
        PlayerProgression.CarRentedEventId = ActiveEvent.EventId;
        PlayerProgression.UpdateStats(new StatsTransaction(-GameManager.selectedCar.Cost, 0, 0, 0), StatsChangeType.UsedCurrency, Item.Rent);
        UIManager.instance.GetMenu<GarageMenu>().CheckButtons(GameManager.selectedCar.Code, GameManager.selectedCar.Cost);
    }

    /// <summary>
    /// The rent fee is set first and cleared for an owned car; for example, when selectedCar.Code
    /// equals the code of any entry in PurchasedCars, Cost ends as 0, and otherwise it keeps
    /// EventRentFee.
    /// </summary>
    private void SetRentCost()
    {
        GameManager.selectedCar.Cost = RaceCentralClient.Config.EventRentFee;
        for (int i = 0; i < PlayerProgression.PurchasedCars.Count; i++)
        {
            if (GameManager.selectedCar.Code.Equals(PlayerProgression.PurchasedCars[i].Code))
            {
                GameManager.selectedCar.Cost = 0;
            }
        }
    }

    public void RefreshPlayerPosition(int? paramPosition)
    {
        
    }

    /// <summary>
    /// Visszaállítja a jelen lapra játszó játékos cache-elt pozíciójának értékét default nullazott stringes értékűre.
    /// </summary>
    public void ResetCachedPlayerScores()
    {
        CurrentPlayerEventSessionPosition = null;
        CurrentPlayerEventSessionBestLap = 0f;
        CurrentPlayerEventSessionBestLapId = string.Empty;
    }

    /// <summary>
    /// Visszaállítja a cache-elt listanézetű eredményeket.
    /// </summary>
    public void ResetCachedEventScoreList()
    {
        EventScores.Clear();
    }

    public void FinishEventLap()
    {
        // Counts one finished lap in the shared race lap counter.
        GameManager.LapsInRace++;
    }

    /// <summary>
    /// True once the total time strictly exceeds the session length; with SessionLengthSeconds 300,
    /// a total of 300 returns false and 300.1 returns true.
    /// </summary>
    public bool IsEventLastLap(float paramTotalTime)
    {
        if (paramTotalTime > ActiveEvent.SessionLengthSeconds)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ghost serialization starts from a newly created thread; the resulting string comes back
    /// through SendGhostAsyncCallback.
    /// </summary>
    public void SendGhost()
    {
        Debug.Log("Send Ghost!");
        ThreadStart ts = new ThreadStart(() => { GhostManager.Instance.GetGhostDataAsStringAsync(SendGhostAsyncCallback); });
        Thread t = new Thread(ts);
        t.Start();
    }

    /// <summary>
    /// Uploads the ghost under the best lap id and the GhostManager version; null or empty data is
    /// only logged and nothing is sent.
    /// </summary>
    void SendGhostAsyncCallback(string ghostData)
    {
        if (!string.IsNullOrEmpty(ghostData))
        {
            RaceCentralClient.GhostApi.SendGhost(CurrentPlayerEventSessionBestLapId, ghostData, GhostManager.Version);
        }
        else
        {
            Debug.Log("Ghost data null!");
        }
    }
}
