/*
 * Holds a single PlayerScore and a list of LeagueScore entries.
 */
using System.Collections.Generic;

namespace RaceCentral.Azure.Models
{
    public class LeagueStatistics
    {
        public LeagueStatistics()
        {
            // The list starts empty, so callers can add to it without a null check, but
            // PlayerScore stays null until it is set.
            LeagueScores = new List<LeagueScore>();
        }

        public LeagueScore PlayerScore { get; set; }

        public List<LeagueScore> LeagueScores { get; set; }
    }
}
