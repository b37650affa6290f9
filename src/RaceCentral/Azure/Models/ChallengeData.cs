namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Challenge data independent from the type of Challenge.
    /// Can be a daily, weekly or personal time-based challenge.
    /// </summary>
    public class ChallengeData : ResponsibleMessageData
    {
        /// <summary>
        /// Sets the challenge objective.
        /// </summary>
        public ChallengeObjective ChallengeObjective { get; set; }
        
        /// <summary>
        /// Map highscore of the challenge.
        /// Is null by default.
        /// </summary>
        public BaseHighscore MapHighscore { get; set; }

        /// <summary>
        /// Sets the reward data.
        /// <see cref="RewardData"/>
        /// </summary>
        public RewardData RewardData { get; set; }

        /// <summary>
        /// Minutes that are left until deadline.
        /// Will be set by server and is null by default.
        /// </summary>
        public int? DeadlineInMinutes { get; set; }
    }
}
