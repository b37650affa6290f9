using System.Collections.Generic;

namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Data of fully participated Event.
    /// </summary>
    public class EventStatistics
    {
        /// <summary>
        /// Total participation count.
        /// </summary>
        public int Participants { get; set; }

        /// <summary>
        /// List of top highscores.
        /// </summary>
        public List<BaseHighscore> TopScores { get; set; }
    }
}
