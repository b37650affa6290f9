/*
 * Pairs a CompactPlayer with that player's TeamRole.
 */
namespace RaceCentral.Azure.Models
{
    public class TeamMember
    {
        public TeamMember()
        {
        }

        public CompactPlayer Player { get; set; }

        public TeamRole TeamRole { get; set; }
    }
}
