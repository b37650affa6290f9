namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Result information of a concluded event.
    /// </summary>
    public class EventResultData
    {
        /// <summary>
        /// Name of the event.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Position of the event.
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// Total time of the event.
        /// </summary>
        public float Time { get; set; }

        /// <summary>
        /// Rewards the player has received from the event.
        /// Can be coins, league score, xp as well as random featured items.
        /// </summary>
        public RewardData RewardData { get; set; }
    }
}
