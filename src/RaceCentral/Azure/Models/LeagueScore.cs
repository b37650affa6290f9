namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Player league data.
    /// </summary>
    public class LeagueScore
    {
        /// <summary>
        /// The current league position.
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// The player information.
        /// </summary>
        public CompactPlayer Player { get; set; }
    }
}
