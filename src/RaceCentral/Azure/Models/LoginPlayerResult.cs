/*
 * Groups a Player with lists of LevelCap, LeagueRankCap and MapData entries, a RaceCentralConfig
 * and a nickname-change flag. The constructor creates none of the lists, so each is null until
 * assigned.
 */
using System.Collections.Generic;

namespace RaceCentral.Azure.Models
{
    public class LoginPlayerResult
    {
        public LoginPlayerResult()
        {
        }

        public Player Player { get; set; }

        public List<LevelCap> LevelCaps { get; set; }

        public List<LeagueRankCap> LeagueRankCaps { get; set; }

        public List<MapData> Maps { get; set; }

        public RaceCentralConfig RaceCentralConfig { get; set; }

        public bool IsNicknameChangeAllowed { get; set; }
    }
}
