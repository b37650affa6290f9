using System;
using System.Collections.Generic;
using Bellaria.Azure;
using RaceCentral.Azure.Models;
using RaceCentral.UI;
using UnityEngine;

/// <summary>
/// Fetches the cup race scores and the cup standings of the selected cup for the leaderboard.
/// </summary>
public class CupBackendHandler : MonoBehaviour
{
    public static CupBackendHandler instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Every participant of the cup pool on the current track, by total time. callback may be null.
    /// </summary>
    public void GetCupScores(Action callback)
    {
        RaceCentralClient.HighscoreApi.GetCupScore(GameManager.CurrentTrackId, RaceCentralClient.Config.CupMaxParticipants, SortBy.Total,
            CupManager.SelectedCup.CupId, CupManager.SelectedCup.CupPoolId,
            response => UIManagerBackendHandler.ShowScores(response, RaceMenu.TabTypes.CupRaceList, callback));
    }

    public void GetCupStandings()
    {
        RaceCentralClient.CupApi.GetScoreboards(CupManager.SelectedCup.CupPoolId, GetCupStandingsCallback);
    }

    private void GetCupStandingsCallback(Result<List<CupStandingItem>> response)
    {
        if (response.Success)
        {
            UIDialogManager.instance.GetDialog<LeaderboardDialog>().SetCupStandings(response.Data, RaceMenu.TabTypes.CupTotalList);
        }
        else
        {
            Debug.Log("Cup standings fetch failed! " + response.Error);
        }
    }
}
