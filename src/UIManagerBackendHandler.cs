using System;
using System.Linq;
using Bellaria.Azure;
using Bellaria.Facebook;
using RaceCentral.Azure.Models;
using RaceCentral.UI;
using UnityEngine;

/// <summary>
/// Fetches the tour scores of the current track and hands them to the leaderboard.
/// </summary>
public class UIManagerBackendHandler : MonoBehaviour
{
    public static UIManagerBackendHandler instance;

    /// <summary>
    /// The leaderboard lists the top ten and shows the player's own row below them.
    /// </summary>
    public const int SCORE_LIMIT = 10;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// callback may be null; it runs after the scores reach the leaderboard.
    /// </summary>
    public void GetScores(Action callback)
    {
        RaceCentralClient.HighscoreApi.GetTourScore(GameManager.CurrentTrackId, SCORE_LIMIT, SortBy.BestLap, FilterBy.Global,
            response => ShowScores(response, RaceMenu.TabTypes.GlobalScoreList, callback));
    }

    public void GetFriendScores(Action callback)
    {
        RaceCentralClient.HighscoreApi.GetTourScore(GameManager.CurrentTrackId, SCORE_LIMIT, SortBy.BestLap, FilterBy.Global,
            response => ShowScores(response, RaceMenu.TabTypes.FriendScoreList, callback), null, FacebookUtil.FriendIds);
    }

    /// <summary>
    /// Gives the rows to the tab and, except on the cup race list (which marks the player in the
    /// list), the player's own entry while that tab is showing. A failed fetch leaves the tab as it is.
    /// </summary>
    public static void ShowScores<T>(Result<T> response, RaceMenu.TabTypes tab, Action callback) where T : ScoreResult
    {
        if (response.Success)
        {
            LeaderboardDialog leaderboard = UIDialogManager.instance.GetDialog<LeaderboardDialog>();
            leaderboard.SetScores(response.Data.Scores.Select(x => x.Highscore).ToList(), tab);
            ScoreboardItem playerScore = response.Data.PlayerScore;
            if (tab != RaceMenu.TabTypes.CupRaceList && leaderboard.currentTab == tab)
            {
                leaderboard.SetPlayerScore(playerScore != null, playerScore != null ? playerScore.Position : 0, playerScore != null ? playerScore.Highscore : null);
            }
            if (callback != null)
            {
                callback();
            }
        }
        else
        {
            Debug.Log("Score fetch failed! " + response.Error);
        }
    }
}
