using Bellaria.Azure;
using RaceCentral.Azure.Models;
using UnityEngine;

namespace RaceCentral.UI
{
    /// <summary>
    /// The league list of the player card, one LeaderboardItem row per league score.
    /// </summary>
    public class LeagueCardUI : MonoBehaviour
    {
        public List LeagueScoreList;
        public LeaderboardItem ScoreItemPrefab;

        /// <summary>
        /// Replaces the rows with the league's scores; a failed call leaves the list empty.
        /// </summary>
        public void SetLeagueScores(Result<LeagueStatistics> result)
        {
            LeagueScoreList.ClearAndDestroyListItems();
            if (!result.Success)
            {
                Debug.Log("League statistics failed! " + result.Error.Message);
                return;
            }
            foreach (LeagueScore score in result.Data.LeagueScores)
            {
                LeaderboardItem item = Instantiate(ScoreItemPrefab);
                item.Player = score.Player;
                item.Position = score.Position;
                item.LeaguePoints = score.Player.LeaguePoints;
                item.PositionText.text = score.Position.ToString();
                item.NameText.text = score.Player.Nickname;
                item.LeaguePointsText.text = score.Player.LeaguePoints.ToString();
                LeagueScoreList.AddItem(item);
            }
        }
    }
}
