/*
 * Team summary with an id, name, avatar code, country code and integer score. TeamData extends it
 * with membership details.
 */
namespace RaceCentral.Azure.Models
{
    public class TeamCompactData
    {
        public TeamCompactData()
        {
        }

        public string Id { get; set; }

        public string Name { get; set; }

        public string AvatarCode { get; set; }

        public string CountryCode { get; set; }

        public int Score { get; set; }
    }
}
