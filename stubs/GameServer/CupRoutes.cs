// Part of the RaceCentral backend stand-in: the cup of the data file, running LengthHours from the
// server's start. A cup map's board in a pool is ranked by total; each place gives 11 - place race
// points (none past 10th), and the standings add them up over the cup's maps.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class CupRoutes
    {
        public static void Register(Server server)
        {
            Store store = server.Store;
            JObject cup = (JObject)store.Data["Cup"];
            server.Map("GET", "cup", request => Preview(store, cup, (string)request.RequirePlayer()["Id"]));
            server.Map("POST", "cup/join", request => EventRoutes.Join(store, request, cup["CupId"], cup["CupPoolId"]));
            server.Map("GET", "cup/scoreboards", request => Standings(store, request.Require("cupPoolId")));
            server.Map("GET", "cup/positions", request => Positions(store, request.Require("userId"), request.Require("cupPoolId")));
        }

        /// <summary>
        /// CupPreview for the player: whether it joined the pool, the prizes, the maps with the
        /// player's completed ones, and the time left.
        /// </summary>
        private static object Preview(Store store, JObject cup, string playerId)
        {
            string pool = (string)cup["CupPoolId"];
            TimeSpan left = store.Started.AddHours((double)cup["LengthHours"]) - DateTime.UtcNow;
            return new JObject
            {
                ["CupId"] = cup["CupId"],
                ["CupPoolId"] = pool,
                ["Name"] = cup["Name"],
                ["Participated"] = EventRoutes.Joined(store, pool).Contains(playerId),
                ["CoinPrizes"] = new JArray(store.Numbers("CupRewardCoins").Select(prize => (int)prize)),
                ["LeaguePointPrizes"] = new JArray(store.Numbers("CupRewardLeaguePoints").Select(prize => (int)prize)),
                ["ExperiencePrizes"] = new JArray(store.Numbers("CupRewardExperiences").Select(prize => (int)prize)),
                ["MapPreviews"] = new JArray(cup["Maps"].Select(map => MapRoutes.Preview(store, (JObject)map, playerId, HighscoreRoutes.CUP, pool))),
                ["Expired"] = left <= TimeSpan.Zero,
                ["TimeLeft"] = left > TimeSpan.Zero ? left : TimeSpan.Zero
            };
        }

        /// <summary>
        /// The player's place on each cup map's board in the pool, null where it has no run.
        /// </summary>
        public static List<int?> Positions(Store store, string playerId, string pool)
        {
            return store.Data["Cup"]["Maps"].Select(map =>
            {
                List<JObject> board = HighscoreRoutes.Runs(store, HighscoreRoutes.CUP, (string)map["Id"], pool).OrderBy(r => (float)r["Total"]).ToList();
                int index = board.FindIndex(r => (string)r["Player"]["Id"] == playerId);
                return index < 0 ? null : (int?)index + 1;
            }).ToList();
        }

        /// <summary>
        /// CupStandingItems of the pool: every player with a cup run in it and its race points,
        /// most first.
        /// </summary>
        public static List<JObject> Standings(Store store, string pool)
        {
            return HighscoreRoutes.Runs(store, HighscoreRoutes.CUP, null, pool).Select(r => (string)r["Player"]["Id"]).Distinct()
                .Select(id => new JObject
                {
                    ["Player"] = store.Players[id].DeepClone(),
                    ["Score"] = Positions(store, id, pool).Sum(place => place.HasValue ? Math.Max(0, 11 - place.Value) : 0)
                })
                .OrderByDescending(item => (int)item["Score"]).ToList();
        }

        /// <summary>
        /// The player's place in the cup's standings once it has a run on every cup map, else 0.
        /// </summary>
        public static int Place(Store store, string playerId)
        {
            string pool = (string)store.Data["Cup"]["CupPoolId"];
            return Positions(store, playerId, pool).Contains(null) ? 0 : Standings(store, pool).FindIndex(item => (string)item["Player"]["Id"] == playerId) + 1;
        }
    }
}
