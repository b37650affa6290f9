// Part of the RaceCentral backend stand-in: the leagues. A player's league is the LeagueIndex of
// the highest league rank cap its league points reach; a league is ranked by league points.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class LeagueRoutes
    {
        public static void Register(Server server)
        {
            Store store = server.Store;
            server.Map("GET", "league/stats", request => Statistics(store, ProfileRoutes.Get(store, request.Require("userId"))));
            server.Map("GET", "league/rank", request => (int)Statistics(store, request.RequirePlayer())["PlayerScore"]["Position"]);
        }

        public static int Index(Store store, JObject player)
        {
            return store.Data["LeagueRankCaps"].Where(cap => (int)cap["LeaguePointsNeeded"] <= (int)player["LeaguePoints"]).Max(cap => (int)cap["LeagueIndex"]);
        }

        /// <summary>
        /// LeagueStatistics: the player's LeagueScore and the first LeaguePoolMaxSize of its league.
        /// </summary>
        private static JObject Statistics(Store store, JObject player)
        {
            List<JObject> scores = store.Players.Values.Where(p => Index(store, p) == Index(store, player)).OrderByDescending(p => (int)p["LeaguePoints"])
                .Select((p, i) => new JObject { ["Position"] = i + 1, ["Player"] = ProfileRoutes.Compact(p) }).ToList();
            return new JObject
            {
                ["PlayerScore"] = scores.First(s => (string)s["Player"]["Id"] == (string)player["Id"]).DeepClone(),
                ["LeagueScores"] = new JArray(scores.Take((int)store.Config["LeaguePoolMaxSize"]))
            };
        }
    }
}
