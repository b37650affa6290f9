/*
 * Adds a nullable RewardTier to PostScoreResult. A null value leaves the tier unset.
 */
namespace RaceCentral.Azure.Models
{
	public class PostTourScoreResult : PostScoreResult
	{
		public PostTourScoreResult()
		{
		}

		public RewardTier? RewardTier { get; set; }
	}
}
