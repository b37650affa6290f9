namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Result information of a concluded cup.
    /// </summary>
    public class CupResultData
    {
        /// <summary>
        /// Name of the cup.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Position of the cup, can be 1st-5th.
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// Final score of the cup.
        /// </summary>
        public float Score { get; set; }

        /// <summary>
        /// Rewards the player has received from the cup.
        /// Can be coins, league score, xp as well as random featured items.
        /// </summary>
        public RewardData RewardData { get; set; }
    }
}
