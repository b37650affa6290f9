namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Models the cap rewards for three player leagues, thus
    /// is divided into 3 rank levels.
    /// </summary>
    public class LeagueRankCap
    {
        /// <summary>
        /// The league to which the player has been capped at.
        /// </summary>
        public int LeagueIndex { get; set; }

        /// <summary>
        /// Points needed till the next goal.
        /// </summary>
        public int LeaguePointsNeeded { get; set; }

        /// <summary>
        /// The players current rank.
        /// </summary>
        public int LeagueRank { get; set; }

        /// <summary>
        /// Rank level within the capped league; the class summary divides caps into three levels.
        /// </summary>
        public int LeagueRankLevel { get; set; }
    }
}
