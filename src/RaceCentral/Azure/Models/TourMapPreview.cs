/*
 * MapPreview plus a nullable RewardTier for the player, which is null when unset.
 */
namespace RaceCentral.Azure.Models
{
	public class TourMapPreview : MapPreview
	{
		public TourMapPreview()
		{
		}

		public RewardTier? PlayerTier { get; set; }
	}
}
