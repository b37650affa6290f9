/*
 * Extends CompactPlayer with compact team data (TeamCompactData), coin, ticket and experience
 * counts, and an email string.
 */
namespace RaceCentral.Azure.Models
{
    public class Player : CompactPlayer
    {
        public Player()
        {
        }

        public TeamCompactData TeamData { get; set; }

        public int Coins { get; set; }

        public int Tickets { get; set; }

        public int Experience { get; set; }

        public string Email { get; set; }
    }
}
