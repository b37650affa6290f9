/*
 * Pairs a map id with a boolean vote value.
 */
namespace RaceCentral.Azure.Models
{
    public class PlayerVote
    {
        public PlayerVote()
        {
        }

        public bool GivenVote { get; set; }

        public string MapId { get; set; }
    }
}
