/*
 * Holds the player's own ScoreboardItem plus a Scores list. PostScoreResult and TourScoreResult
 * derive from it.
 */
using System.Collections.Generic;



namespace RaceCentral.Azure.Models
{
    public class ScoreResult
    {
        public ScoreResult()
        {
        }

        public ScoreboardItem PlayerScore { get; set; }

        public List<ScoreboardItem> Scores { get; set; }
    }
}
