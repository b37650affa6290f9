/*
 * Reward bundle with an id, a list of CardData, and coin, league point, experience and ticket
 * amounts. Cards is null until assigned.
 */
using System.Collections.Generic;

namespace RaceCentral.Azure.Models
{
    public class RewardData
    {
        public RewardData()
        {
        }

        public string RewardId { get; set; }

        public List<CardData> Cards { get; set; }

        public int Coins { get; set; }

        public int LeaguePoints { get; set; }

        public int Experience { get; set; }

        public int Tickets { get; set; }
    }
}
