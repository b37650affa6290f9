// Part of the RaceCentral backend stand-in: the ghosts, one per highscore run (the last sent).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class GhostRoutes
    {
        /// <summary>
        /// GhostType values.
        /// </summary>
        private const int PERSONAL = 0, TARGET = 1, FRIEND = 2;

        private static readonly string[] SCORE_TYPES = { "League", "Cup", "Event" };

        public static void Register(Server server)
        {
            Store store = server.Store;
            const int LEAGUE = HighscoreRoutes.LEAGUE;
            server.Map("POST", "ghost", request => Send(store, request));
            server.Map("GET", "ghost", request => Ghosts(store, store.Scores.Where(r => (string)r["Id"] == request.Require("highscoreId")), TARGET).FirstOrDefault());
            server.Map("GET", "ghost/personal", request => Ghosts(store, Runs(store, request, ScoreType(request)).Where(r => Of(r, request.RequirePlayer())), PERSONAL).FirstOrDefault());
            server.Map("GET", "ghost/target", request =>
            {
                string creator;
                store.Creators.TryGetValue(request.Require("mapId"), out creator);
                return Ghosts(store, Runs(store, request, LEAGUE).Where(r => (string)r["Player"]["Id"] == creator), TARGET).FirstOrDefault();
            });
            server.Map("GET", "ghost/friends", request =>
            {
                string[] ids = request.Require("friendIds").Split(',');
                return Ghosts(store, Runs(store, request, ScoreType(request)).Where(r => ids.Contains((string)r["Player"]["Id"]) || ids.Contains((string)r["Player"]["FacebookId"])), FRIEND);
            });
            server.Map("GET", "ghost/league/pool", request =>
            {
                int league = LeagueRoutes.Index(store, ProfileRoutes.Get(store, request.Require("userId")));
                return Ghosts(store, Runs(store, request, LEAGUE).Where(r => LeagueRoutes.Index(store, store.FindPlayer((string)r["Player"]["Id"])) == league), TARGET).FirstOrDefault();
            });
            server.Map("GET", "ghost/global", request => Ghosts(store, Runs(store, request, LEAGUE), TARGET).FirstOrDefault());
            server.Map("GET", "ghost/random", request => Ghosts(store, Runs(store, request, LEAGUE), TARGET).OrderBy(g => Guid.NewGuid()).Take(Count(request)).ToList());
            server.Map("GET", "ghost/cup", request => Ghosts(store, Runs(store, request, HighscoreRoutes.CUP), TARGET).FirstOrDefault());
            server.Map("GET", "ghost/cup/pool", request => Ghosts(store, Runs(store, request, HighscoreRoutes.CUP), TARGET).Take(Count(request)).ToList());
            server.Map("GET", "ghost/event", request => Ghosts(store, Runs(store, request, HighscoreRoutes.EVENT), TARGET).Take(Count(request)).ToList());
        }

        /// <summary>
        /// Keeps the ghost (Data and Version) of the run; the answer is the ghost's id.
        /// </summary>
        public static string Keep(Store store, JObject run, JObject ghost)
        {
            if (ghost == null || string.IsNullOrEmpty((string)ghost["Data"]) || string.IsNullOrEmpty((string)ghost["Version"]))
            {
                throw new ApiException(400, "Ghost data or version is missing.");
            }
            string id = Guid.NewGuid().ToString();
            store.Ghosts[(string)run["Id"]] = new JObject { ["Id"] = id, ["Data"] = ghost["Data"], ["Version"] = ghost["Version"] };
            return id;
        }

        /// <summary>
        /// GhostCarData naming the signed-in player's highscore by its Id.
        /// </summary>
        private static object Send(Store store, ApiRequest request)
        {
            JObject player = request.RequirePlayer();
            JObject run = store.Scores.FirstOrDefault(r => (string)r["Id"] == (string)request.Body["Highscore"]["Id"]);
            if (run == null || !Of(run, player))
            {
                throw new ApiException(404, "No highscore of the player for the ghost.");
            }
            return Keep(store, run, (JObject)request.Body);
        }

        /// <summary>
        /// The runs of the type on the query's map (any map when none) in its cupPoolId or
        /// eventPoolId (any when none).
        /// </summary>
        private static IEnumerable<JObject> Runs(Store store, ApiRequest request, int type)
        {
            return HighscoreRoutes.Runs(store, type, request.Query["mapId"], request.Query["cupPoolId"] ?? request.Query["eventPoolId"]);
        }

        /// <summary>
        /// GhostCarData of the runs that have a ghost, fastest total first.
        /// </summary>
        private static IEnumerable<JObject> Ghosts(Store store, IEnumerable<JObject> runs, int ghostType)
        {
            return runs.Where(r => store.Ghosts.ContainsKey((string)r["Id"])).OrderBy(r => (float)r["Total"]).Select(r =>
            {
                JObject ghost = (JObject)store.Ghosts[(string)r["Id"]].DeepClone();
                ghost["Highscore"] = r.DeepClone();
                ghost["ScoreType"] = r["ScoreType"];
                ghost["GhostType"] = ghostType;
                return ghost;
            }).ToList();
        }

        private static bool Of(JObject run, JObject player)
        {
            return player != null && (string)run["Player"]["Id"] == (string)player["Id"];
        }

        private static int ScoreType(ApiRequest request)
        {
            return Array.IndexOf(SCORE_TYPES, request.Require("scoreType"));
        }

        private static int Count(ApiRequest request)
        {
            return int.Parse(request.Require("count"));
        }
    }
}
