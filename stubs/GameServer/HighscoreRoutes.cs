// Part of the RaceCentral backend stand-in: the highscore paths. A player keeps one run per board
// (a map's league board, a map's board in a cup pool, an event pool's board) holding the best lap
// and the best total reached; a board is ranked by the sort the call asks for.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class HighscoreRoutes
    {
        /// <summary>
        /// ScoreType values: the league boards (tours and my tracks), the cups' and the events'.
        /// </summary>
        public const int LEAGUE = 0, CUP = 1, EVENT = 2;

        public static void Register(Server server)
        {
            Store store = server.Store;
            server.Map("POST", "highscore/mytracks", request => Post(server, request, LEAGUE));
            server.Map("POST", "highscore/tour", request => Post(server, request, LEAGUE, "RewardTier"));
            server.Map("POST", "highscore/cup", request => Post(server, request, CUP, "ScoreboardItems"));
            server.Map("POST", "highscore/event", request => Post(server, request, EVENT));
            server.Map("GET", "highscore/tour", request => Get(store, request, LEAGUE));
            server.Map("GET", "highscore/cup", request => Get(store, request, CUP));
            server.Map("GET", "highscore/event", request => Get(store, request, EVENT));
            server.Map("POST", "highscore/event/finish", request => EventRoutes.Finish(store, request));
        }

        /// <summary>
        /// The runs of a type on the map and in the pool (any map or pool when null).
        /// </summary>
        public static IEnumerable<JObject> Runs(Store store, int type, string mapId, string pool)
        {
            return store.Scores.Where(r => (int)r["ScoreType"] == type && (mapId == null || (string)r["MapId"] == mapId)
                && (pool == null || (string)(r["CupPoolId"] ?? r["EventPoolId"]) == pool));
        }

        public static JObject RunOf(IEnumerable<JObject> runs, string playerId)
        {
            return runs.FirstOrDefault(r => (string)r["Player"]["Id"] == playerId);
        }

        /// <summary>
        /// Stores the player's run on the board of sent (its known map and its cup or event pool),
        /// or takes its best lap, and its total with the vehicle, where they are faster.
        /// </summary>
        public static JObject Keep(Store store, JObject player, JObject sent, int type, out bool lapImproved, out bool totalImproved)
        {
            MapRoutes.Get(store, (string)sent["MapId"]);
            JObject run = RunOf(Runs(store, type, (string)sent["MapId"], (string)(sent["CupPoolId"] ?? sent["EventPoolId"])), (string)player["Id"]);
            lapImproved = run == null || (float)sent["BestLap"] < (float)run["BestLap"];
            totalImproved = run == null || (float)sent["Total"] < (float)run["Total"];
            if (run == null)
            {
                run = (JObject)sent.DeepClone();
                run["Id"] = Guid.NewGuid().ToString();
                run["ScoreType"] = type;
                store.Scores.Add(run);
            }
            else
            {
                run["BestLap"] = lapImproved ? sent["BestLap"] : run["BestLap"];
                run["Total"] = totalImproved ? sent["Total"] : run["Total"];
                run["VehicleData"] = totalImproved ? sent["VehicleData"] : run["VehicleData"];
            }
            run["Player"] = ProfileRoutes.Compact(player);
            return run;
        }

        /// <summary>
        /// CustomQuery of the run and a ResponseScoreFilter: the run is kept and the answer is the
        /// board around it and what improved, with the tour run's RewardTier or the cup standings;
        /// an event run answers its highscore id, place and board (PostEventScoreResult). A tour
        /// run whose tier is better than the player's before (none is worst) credits that tier's
        /// TourRewardCoins, TourRewardExperiences and TourRewardLeaguePoints.
        /// </summary>
        private static object Post(Server server, ApiRequest request, int type, string extra = null)
        {
            Store store = server.Store;
            JObject player = request.RequirePlayer();
            int? tierBefore = extra == "RewardTier" ? TourRoutes.PlayerTier(store, (string)request.Body["FirstItem"]["MapId"], (string)player["Id"]) : null;
            bool lapImproved, totalImproved;
            JObject run = Keep(store, player, (JObject)request.Body["FirstItem"], type, out lapImproved, out totalImproved);
            JObject board = Board(store, player, Runs(store, type, (string)run["MapId"], (string)(run["CupPoolId"] ?? run["EventPoolId"])),
                (JObject)request.Body["SecondItem"], true);
            if (type == EVENT)
            {
                return new JObject { ["HighscoreId"] = run["Id"], ["PlayerPosition"] = board["PlayerScore"]["Position"], ["MiniScoreboard"] = board["Scores"] };
            }
            board["BestLapImproved"] = lapImproved;
            board["TotalImproved"] = totalImproved;
            if (extra == "RewardTier")
            {
                int? tier = TourRoutes.Tier(store, (string)run["MapId"], (float)run["BestLap"]);
                board[extra] = tier;
                if (tier < (tierBefore ?? int.MaxValue))
                {
                    server.Hub.Credit(player, new JObject
                    {
                        ["Coins"] = (int)store.Numbers("TourRewardCoins")[tier.Value],
                        ["Experience"] = (int)store.Numbers("TourRewardExperiences")[tier.Value],
                        ["LeaguePoints"] = (int)store.Numbers("TourRewardLeaguePoints")[tier.Value]
                    });
                }
            }
            if (extra == "ScoreboardItems")
            {
                board[extra] = new JArray(CupRoutes.Standings(store, (string)run["CupPoolId"]));
            }
            return board;
        }

        /// <summary>
        /// The board of mapId: the league's with the player's RewardTier; the cup pool's (or the
        /// cup's, without a pool) with the pool's standings; an event pool's (or the event's).
        /// </summary>
        private static object Get(Store store, ApiRequest request, int type)
        {
            JObject player = request.RequirePlayer();
            NameValueCollection query = request.Query;
            string pool = type == CUP ? query["cupPoolId"] : query["eventPoolId"];
            string parent = type == CUP ? query["cupId"] : type == EVENT ? request.Require("eventId") : null;
            IEnumerable<JObject> runs = Runs(store, type, type == EVENT ? null : request.Require("mapId"), string.IsNullOrEmpty(pool) ? null : pool)
                .Where(r => parent == null || (string)(r["CupId"] ?? r["EventId"]) == parent);
            JObject filter = new JObject
            {
                ["SortBy"] = query["sortBy"],
                ["FilterBy"] = query["filterBy"],
                ["Limit"] = request.Require("limit"),
                ["Offset"] = query["offset"],
                ["FriendIds"] = query["friendIds"]
            };
            JObject board = Board(store, player, runs, filter, false);
            if (type == LEAGUE)
            {
                JObject mine = RunOf(runs, (string)player["Id"]);
                board["RewardTier"] = mine == null ? null : TourRoutes.Tier(store, (string)mine["MapId"], (float)mine["BestLap"]);
            }
            if (type == CUP)
            {
                board["ScoreboardItems"] = new JArray(CupRoutes.Standings(store, pool ?? (string)store.Data["Cup"]["CupPoolId"]));
            }
            return board;
        }

        /// <summary>
        /// ScoreResult of the runs ranked by the filter's SortBy (fastest first), among the
        /// player's league for FilterBy League, and only the friends (Id or FacebookId) and the
        /// player when FriendIds is given ("EMPTY": no friends). Limit rows from Offset; without
        /// one from the top, or for a post around the player's row. PlayerScore is that row.
        /// </summary>
        public static JObject Board(Store store, JObject player, IEnumerable<JObject> runs, JObject filter, bool aroundPlayer)
        {
            string key = Is(filter["SortBy"], "BestLap", 1) ? "BestLap" : "Total";
            string id = (string)player["Id"];
            if (Is(filter["FilterBy"], "League", 0))
            {
                runs = runs.Where(r => LeagueRoutes.Index(store, store.FindPlayer((string)r["Player"]["Id"])) == LeagueRoutes.Index(store, player));
            }
            string friends = (string)filter["FriendIds"];
            if (friends != null)
            {
                string[] ids = friends == "EMPTY" ? new string[0] : friends.Split(',');
                runs = runs.Where(r => (string)r["Player"]["Id"] == id || ids.Contains((string)r["Player"]["Id"]) || ids.Contains((string)r["Player"]["FacebookId"]));
            }
            List<JObject> rows = runs.OrderBy(r => (float)r[key]).Select((r, i) => Row(store, r, i + 1)).ToList();
            JObject mine = rows.FirstOrDefault(row => (string)row["Highscore"]["Player"]["Id"] == id);
            int limit = (int)filter["Limit"];
            int start = (int?)filter["Offset"] ?? (aroundPlayer && mine != null ? Math.Max(0, Math.Min(rows.IndexOf(mine) - limit / 2, rows.Count - limit)) : 0);
            return new JObject { ["PlayerScore"] = mine, ["Scores"] = new JArray(rows.Skip(start).Take(limit)) };
        }

        /// <summary>
        /// A ScoreboardItem: the place and the run with its player as the player is now.
        /// </summary>
        private static JObject Row(Store store, JObject run, int position)
        {
            JObject shown = (JObject)run.DeepClone();
            shown["Player"] = ProfileRoutes.Compact(store.FindPlayer((string)run["Player"]["Id"]));
            return new JObject { ["Position"] = position, ["Highscore"] = shown };
        }

        /// <summary>
        /// Whether an enum value, by name (a query) or by number (a body), is the one given.
        /// </summary>
        public static bool Is(JToken value, string name, int number)
        {
            string text = (string)value;
            return text == name || text == number.ToString();
        }
    }
}
