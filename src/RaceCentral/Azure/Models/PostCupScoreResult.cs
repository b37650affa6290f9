/*
 * Adds a list of CupStandingItem entries to PostScoreResult. The list is null until it is set.
 */
using System.Collections.Generic;

namespace RaceCentral.Azure.Models
{
	public class PostCupScoreResult : PostScoreResult
	{
		public PostCupScoreResult()
		{
			
		}

		public List<CupStandingItem> ScoreboardItems { get; set; }
	}
}
