/*
 * Extends ScoreResult with two improvement flags, one for best lap and one for total.
 */
namespace RaceCentral.Azure.Models
{
	public class PostScoreResult : ScoreResult
	{
		public PostScoreResult()
		{
		}

		public bool BestLapImproved { get; set; }

		public bool TotalImproved { get; set; }
	}
}
