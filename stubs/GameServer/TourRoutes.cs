// Part of the RaceCentral backend stand-in: tours, drawn from every known map but the player's own;
// a tour run's tier comes from the map's TargetTime and the config's TourTimeMultipliers.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class TourRoutes
    {
        public static void Register(Server server)
        {
            Store store = server.Store;
            server.Map("GET", "tour/preview", request => request.Query["mapIds"] != null ? Maps(store, request) : Random(store, request));
            server.Map("POST", "tour", request =>
            {
                JObject tour = new JObject { ["Id"] = Guid.NewGuid().ToString(), ["PlayerId"] = ProfileRoutes.Get(store, (string)request.Body["FirstItem"])["Id"], ["MapIds"] = request.Body["SecondItem"] };
                store.Tours.Add(tour);
                return tour["Id"];
            });
            server.Map("POST", "tour/leave", request => Leave(server, request));
        }

        /// <summary>
        /// RewardTier of a lap on the map: the first multiplier whose share of TargetTime the lap
        /// beats, Fourth past the third; null on a map without a target.
        /// </summary>
        public static int? Tier(Store store, string mapId, float lap)
        {
            JObject map;
            if (!store.Maps.TryGetValue(mapId, out map) || (float)map["TargetTime"] <= 0)
            {
                return null;
            }
            return Math.Min(3, store.Numbers("TourTimeMultipliers").TakeWhile(m => lap >= (float)map["TargetTime"] * m).Count());
        }

        /// <summary>
        /// The tier of the player's league run on the map, null without one.
        /// </summary>
        public static int? PlayerTier(Store store, string mapId, string playerId)
        {
            JObject run = HighscoreRoutes.RunOf(HighscoreRoutes.Runs(store, HighscoreRoutes.LEAGUE, mapId, null), playerId);
            return run == null ? null : Tier(store, mapId, (float)run["BestLap"]);
        }

        private static JObject Preview(Store store, JObject map, string playerId)
        {
            JObject preview = MapRoutes.Preview(store, map, playerId, HighscoreRoutes.LEAGUE, null);
            preview["PlayerTier"] = PlayerTier(store, (string)map["Id"], playerId);
            return preview;
        }

        /// <summary>
        /// TourMapPreviews of the known maps among mapIds, in their order.
        /// </summary>
        private static object Maps(Store store, ApiRequest request)
        {
            string playerId = (string)request.RequirePlayer()["Id"];
            return request.Query["mapIds"].Split(',').Where(store.Maps.ContainsKey).Select(id => Preview(store, store.Maps[id], playerId)).ToList();
        }

        /// <summary>
        /// count maps at random, never the player's own, without the maps the player has a league
        /// run on when excludePlayed, without cleared or expired maps when excludeCleared.
        /// </summary>
        private static object Random(Store store, ApiRequest request)
        {
            string playerId = (string)request.RequirePlayer()["Id"];
            bool excludePlayed = bool.Parse(request.Require("excludePlayed"));
            bool excludeCleared = bool.Parse(request.Require("excludeCleared"));
            string creator;
            return store.Maps.Values.Where(m => !(store.Creators.TryGetValue((string)m["Id"], out creator) && creator == playerId))
                .Where(m => !excludePlayed || HighscoreRoutes.RunOf(HighscoreRoutes.Runs(store, HighscoreRoutes.LEAGUE, (string)m["Id"], null), playerId) == null)
                .Where(m => !excludeCleared || !MapRoutes.Cleared(store, (string)m["Id"]))
                .OrderBy(m => Guid.NewGuid()).Take(int.Parse(request.Require("count"))).Select(m => Preview(store, m, playerId)).ToList();
        }

        /// <summary>
        /// CustomQuery of the player id and the tour's map ids: the player pays
        /// TourLeavePriceLeaguePoints (down to 0, pushed over the hub); the answer is the ids of
        /// the maps left without a run.
        /// </summary>
        private static object Leave(Server server, ApiRequest request)
        {
            JObject player = ProfileRoutes.Get(server.Store, (string)request.Body["FirstItem"]);
            player["LeaguePoints"] = Math.Max(0, (int)player["LeaguePoints"] - (int)server.Store.Config["TourLeavePriceLeaguePoints"]);
            server.Hub.Send((string)player["Id"], "PlayerUpdated", player);
            return ((string)request.Body["SecondItem"]).Split(',')
                .Where(id => HighscoreRoutes.RunOf(HighscoreRoutes.Runs(server.Store, HighscoreRoutes.LEAGUE, id, null), (string)player["Id"]) == null).ToList();
        }
    }
}
