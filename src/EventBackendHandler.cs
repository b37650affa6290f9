using System;
using Bellaria.Azure;
using Bellaria.Facebook;
using RaceCentral.Azure;
using RaceCentral.Azure.Models;
using RaceCentral.UI;
using UnityEngine;

/// <summary>
/// The event calls to the backend: the active event, joining it and its scores.
/// </summary>
public class EventBackendHandler : MonoBehaviour
{
    public static EventBackendHandler instance;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        LoginManager.OnPlayerLogin += LoginEventHandler;
    }

    void OnDisable()
    {
        LoginManager.OnPlayerLogin -= LoginEventHandler;
    }

    /// <summary>
    /// Every login (the first and the one after a soft reset) fetches the active event and hands
    /// it (null when there is none) to EventManager.SetEvent.
    /// </summary>
    void LoginEventHandler(LoginPlayerResult result)
    {
        RaceCentralClient.EventApi.Get(GetActiveEventCallback);
    }

    void GetActiveEventCallback(Result<EventPreview> result)
    {
        if (result.Success)
        {
            EventManager.Instance.SetEvent(result.Data);
        }
        else
        {
            ErrorManager.ShowFatalError(result.Error.Message);
        }
    }

    /// <summary>
    /// True while the event asked for again has not arrived; after a failed ask it stays set, so
    /// the event is not asked for again every frame.
    /// </summary>
    private bool isAskingEvent;

    /// <summary>
    /// Once the active event's TimeLeft has passed since EventManager's last refresh, asks the
    /// backend for the event again.
    /// </summary>
    void Update()
    {
        if (EventManager.ActiveEvent != null && !isAskingEvent
            && TimeSpan.FromSeconds(Time.realtimeSinceStartup - EventManager.Instance.EventRefreshTime) > EventManager.ActiveEvent.TimeLeft)
        {
            isAskingEvent = true;
            RaceCentralClient.EventApi.Get(RefreshEventCallback);
        }
    }

    /// <summary>
    /// The same event with time left only takes the new TimeLeft. Otherwise the event has ended:
    /// a running event race ends, an event menu goes back to the career tab, and the new event
    /// (null when there is none) becomes the active one.
    /// </summary>
    void RefreshEventCallback(Result<EventPreview> result)
    {
        if (result.Success)
        {
            isAskingEvent = false;
            EventPreview newEvent = result.Data;
            if (newEvent != null && newEvent.EventId == EventManager.ActiveEvent.EventId && newEvent.TimeLeft > TimeSpan.Zero)
            {
                EventManager.Instance.SetTimeLeft(newEvent.TimeLeft);
            }
            else
            {
                EventManager.Instance.InGameEnd(newEvent);
                EventManager.Instance.EventEndMainMenu(newEvent);
                EventManager.Instance.SetEvent(newEvent);
            }
        }
        else
        {
            ErrorManager.ShowFatalError(result.Error.Message);
        }
    }

    /// <summary>
    /// The race menu's podium: the best runs of the active event's pool become
    /// EventManager.EventScores.
    /// </summary>
    public void GetEventStatistics()
    {
        RaceCentralClient.EventApi.GetStatistics(EventManager.ActiveEvent.EventPoolId, GetEventStatisticsCallback);
    }

    void GetEventStatisticsCallback(Result<EventStatistics> result)
    {
        if (result.Success)
        {
            EventManager.EventScores = result.Data.TopScores;
            UIManager.instance.GetMenu<RaceMenu>().EventInfoUI.UpdateEventInfo(EventManager.EventScores);
        }
        else
        {
            ErrorManager.ShowFatalError(result.Error.Message);
        }
    }

    /// <summary>
    /// Joins the event on the backend, then hands the pool id to EventManager.ParticipateInEvent.
    /// </summary>
    public void JoinEvent(string eventId)
    {
        RaceCentralClient.EventApi.Join(eventId, JoinEventCallback);
    }

    void JoinEventCallback(Result<string> result)
    {
        if (result.Success)
        {
            EventManager.Instance.ParticipateInEvent(result.Data);
        }
        else
        {
            ErrorManager.ShowFatalError(result.Error.Message);
        }
    }

    /// <summary>
    /// The event's global scores for the leaderboard.
    /// </summary>
    public void GetEventScores()
    {
        RaceCentralClient.HighscoreApi.GetEventScore(EventManager.ActiveEvent.EventId, EventManager.ActiveEvent.EventPoolId, UIManagerBackendHandler.SCORE_LIMIT, SortBy.BestLap,
            response => UIManagerBackendHandler.ShowScores(response, RaceMenu.TabTypes.GlobalScoreList, null));
    }

    /// <summary>
    /// The event scores of the player's Facebook friends; callback may be null.
    /// </summary>
    public void GetEventFriendScores(Action callback)
    {
        RaceCentralClient.HighscoreApi.GetEventScore(EventManager.ActiveEvent.EventId, EventManager.ActiveEvent.EventPoolId, UIManagerBackendHandler.SCORE_LIMIT, SortBy.BestLap,
            response => UIManagerBackendHandler.ShowScores(response, RaceMenu.TabTypes.FriendScoreList, callback), null, FacebookUtil.FriendIds);
    }
}
