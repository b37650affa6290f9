namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Models a Player League filter of ranks between null and 25.
    /// </summary>
    public class LeagueFilter
    {
        /// <summary>
        /// The minimum ranking.
        /// </summary>
        public int Min;

        /// <summary>
        /// The maximum ranking.
        /// </summary>
        public int Max;
    }
}
