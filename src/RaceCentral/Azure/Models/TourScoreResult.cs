/*
 * ScoreResult plus a nullable RewardTier. Unlike PostTourScoreResult, it does not derive from
 * PostScoreResult.
 */
namespace RaceCentral.Azure.Models
{
    public class TourScoreResult : ScoreResult
    {
        public TourScoreResult()
        {

        }
        public RewardTier? RewardTier { get; set; }
    }
}
