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
