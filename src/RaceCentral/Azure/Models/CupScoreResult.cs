using System.Collections.Generic;

namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Score data of a scoreboard was requested.
    /// In this case of a cup.
    /// </summary>
    public class CupScoreResult : ScoreResult
    {
        /// <summary>
        /// Standings of a cup board; each item carries a full Player and a cumulated integer score.
        /// </summary>
        public List<CupStandingItem> ScoreboardItems { get; set; }
    }

    /// <summary>
    /// Scoreboard item of one player.
    /// </summary>
    public class CupStandingItem
    {
        /// <summary>
        /// Player that participated.
        /// </summary>
        public Player Player { get; set; }

        /// <summary>
        /// Cumulated score over all maps.
        /// </summary>
        public int Score { get; set; }
    }
}
