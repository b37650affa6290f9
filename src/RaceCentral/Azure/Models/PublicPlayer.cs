/*
 * Extends CompactPlayer with experience, team data and counts of cup placings and tour tiers.
 */
using Bellaria;

namespace RaceCentral.Azure.Models
{
    public class PublicPlayer : CompactPlayer
    {
        public PublicPlayer()
        {
        }

        public int Experience { get; set; }

        /// <summary>
        /// The compiler looks in RaceCentral.Azure.Models before the Bellaria import, so this is
        /// the full TeamData, unlike Player's TeamCompactData.
        /// </summary>
        public TeamData TeamData { get; set; }

        public int CupsFinishedTotal { get; set; }

        public int Cup1stPlaces { get; set; }

        public int Cup2ndPlaces { get; set; }

        public int Cup3rdPlaces { get; set; }

        public int ToursTotalCount { get; set; }

        public int TourGoldTiers { get; set; }

        public int TourSilverTiers { get; set; }

        public int TourBronzeTiers { get; set; }

        public int TourConsolationTiers { get; set; }
    }
}
