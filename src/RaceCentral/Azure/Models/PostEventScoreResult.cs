/*
 * A standalone result that does not derive from ScoreResult. It holds a highscore id, the player's
 * integer position and a ScoreboardItem list that is null until set.
 */
using System.Collections.Generic;

namespace RaceCentral.Azure.Models
{
    public class PostEventScoreResult
    {
        public PostEventScoreResult()
        {
        }

        public string HighscoreId { get; set; }
                                                 
        public int PlayerPosition { get; set; }
                                                 
        public List<ScoreboardItem> MiniScoreboard { get; set; }
    }
}
