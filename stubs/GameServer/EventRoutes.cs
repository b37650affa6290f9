// Part of the RaceCentral backend stand-in: the event of the data file, running the config's
// EventLengthHours from the server's start, its pool's players and their results.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class EventRoutes
    {
        /// <summary>
        /// How many of the best runs the statistics show (the podium).
        /// </summary>
        private const int TOP_SCORES = 3;

        public static void Register(Server server)
        {
            Store store = server.Store;
            JObject ev = (JObject)store.Data["Event"];
            server.Map("GET", "event", request => Preview(store, ev, (string)request.RequirePlayer()["Id"]));
            server.Map("POST", "event/join", request => Join(store, request, ev["EventId"], ev["EventPoolId"]));
            server.Map("GET", "event/stats", request => Statistics(store, request.Require("eventPoolId")));
        }

        public static HashSet<string> Joined(Store store, string pool)
        {
            return Store.Set(store.Joined, pool);
        }

        /// <summary>
        /// EventStatistics of the pool: how many joined it and its best runs.
        /// </summary>
        private static JObject Statistics(Store store, string pool)
        {
            return new JObject
            {
                ["Participants"] = Joined(store, pool).Count,
                ["TopScores"] = new JArray(HighscoreRoutes.Runs(store, HighscoreRoutes.EVENT, null, pool).OrderBy(r => (float)r["Total"]).Take(TOP_SCORES).Select(r => r.DeepClone()))
            };
        }

        /// <summary>
        /// CustomQuery of the cup's or the event's id: the signed-in player joins its pool, whose
        /// id is the answer; another id answers 404.
        /// </summary>
        public static object Join(Store store, ApiRequest request, JToken id, JToken pool)
        {
            JObject player = request.RequirePlayer();
            if ((string)request.Body["FirstItem"] != (string)id)
            {
                throw new ApiException(404, "No cup or event " + request.Body["FirstItem"] + ".");
            }
            Joined(store, (string)pool).Add((string)player["Id"]);
            return pool;
        }

        /// <summary>
        /// EventPreview for the player (its pool only once joined), null once the event is over:
        /// it runs the config's EventLengthHours, a session EventSessionLengthSeconds.
        /// </summary>
        private static object Preview(Store store, JObject ev, string playerId)
        {
            TimeSpan left = store.Started.AddHours((double)store.Config["EventLengthHours"]) - DateTime.UtcNow;
            bool joined = Joined(store, (string)ev["EventPoolId"]).Contains(playerId);
            return left <= TimeSpan.Zero ? null : new JObject
            {
                ["EventId"] = ev["EventId"],
                ["EventPoolId"] = joined ? ev["EventPoolId"] : null,
                ["MapPreview"] = MapRoutes.Preview(store, (JObject)ev["Map"], playerId, HighscoreRoutes.EVENT, (string)ev["EventPoolId"]),
                ["Name"] = ev["Name"],
                ["SessionLengthSeconds"] = store.Config["EventSessionLengthSeconds"],
                ["VehicleData"] = ev["VehicleData"],
                ["Participated"] = joined,
                ["TimeLeft"] = left
            };
        }

        /// <summary>
        /// CustomQuery of the player's id and the event map's id: the player's place in its pool,
        /// whose EventResultData (with EventRewardLeaguePoints and EventRewardExperiences of the
        /// place) replaces the pool's earlier one in the player's mailbox; 0 without a run.
        /// </summary>
        public static object Finish(Store store, ApiRequest request)
        {
            string playerId = (string)ProfileRoutes.Get(store, (string)request.Body["FirstItem"])["Id"];
            JObject run = HighscoreRoutes.RunOf(HighscoreRoutes.Runs(store, HighscoreRoutes.EVENT, (string)request.Body["SecondItem"], null), playerId);
            if (run == null)
            {
                return 0;
            }
            int place = 1 + HighscoreRoutes.Runs(store, HighscoreRoutes.EVENT, (string)run["MapId"], (string)run["EventPoolId"]).Count(r => (float)r["Total"] < (float)run["Total"]);
            string rewardId = run["EventPoolId"] + "/" + playerId;
            JArray results = (JArray)MailboxRoutes.Mailbox(store, playerId)["EventResults"];
            results.Where(r => (string)r["RewardData"]["RewardId"] == rewardId).ToList().ForEach(r => r.Remove());
            results.Add(new JObject
            {
                ["Name"] = store.Data["Event"]["Name"],
                ["Position"] = place,
                ["Time"] = run["Total"],
                ["RewardData"] = new JObject
                {
                    ["RewardId"] = rewardId,
                    ["LeaguePoints"] = Prize(store, "EventRewardLeaguePoints", place),
                    ["Experience"] = Prize(store, "EventRewardExperiences", place)
                }
            });
            return place;
        }

        /// <summary>
        /// The place's value in a comma-separated config list, 0 past its end.
        /// </summary>
        private static int Prize(Store store, string key, int place)
        {
            float[] values = store.Numbers(key);
            return place <= values.Length ? (int)values[place - 1] : 0;
        }
    }
}
