using Bellaria.Azure;
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    /// <summary>
    /// A player's card: the profile from PlayerApi.GetGamerCard, on the league tab the player's
    /// league from LeagueApi.GetLeagueStatistics, and on the tracks tab the player's track slots.
    /// </summary>
    public class PlayerCardDialog : BaseDialog
    {
        public Text NicknameText;
        public Text LevelText;
        public Text LeaguePointsText;
        public PlayerCardLeagueTab LeagueTab;
        public MyTracksTab TracksTab;

        public void Initialize(string userId)
        {
            RaceCentralClient.PlayerApi.GetGamerCard(userId, GamerCardCallback);
            RaceCentralClient.LeagueApi.GetLeagueStatistics(userId, LeagueTab._leagueCardUI.SetLeagueScores);
            TracksTab.Initialize(userId);
        }

        void GamerCardCallback(Result<PublicPlayer> result)
        {
            if (result.Success)
            {
                NicknameText.text = result.Data.Nickname;
                LevelText.text = PlayerProgression.GetPlayerLevel(result.Data.Experience).ToString();
                LeaguePointsText.text = result.Data.LeaguePoints.ToString();
            }
            else
            {
                Debug.Log("Gamer card failed! " + result.Error.Message);
            }
        }
    }
}
