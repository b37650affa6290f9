// Part of the RaceCentral backend stand-in: publishing maps into the players' track slots, the
// maps themselves and their votes.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class MapRoutes
    {
        public static void Register(Server server)
        {
            Store store = server.Store;
            server.Map("POST", "map", request => Publish(store, request));
            server.Map("GET", "map", request => Describe(store, Get(store, request.Require("mapId")), true));
            server.Map("GET", "map/compact", request => Describe(store, Get(store, request.Require("mapId")), false));
            server.Map("GET", "map/clear", request => Clear(store, (string)request.RequirePlayer()["Id"], request.Require("slot")));
            server.Map("POST", "map/rating", request => Vote(store, request));
            server.Map("GET", "map/rating/hasrated", request => Voters(store, request.Require("mapId")).Contains(request.Require("userId")));
        }

        public static JObject Get(Store store, string mapId)
        {
            return Store.Find(store.Maps, mapId, "map");
        }

        /// <summary>
        /// MapData (or CompactMapData) with LockTime: a published map's time left before it
        /// expires after MapExpirationDays; none for the data file's maps.
        /// </summary>
        public static JObject Describe(Store store, JObject map, bool full)
        {
            JObject shown = full ? (JObject)map.DeepClone() : new JObject { ["Id"] = map["Id"], ["Name"] = map["Name"] };
            DateTime published;
            if (store.Published.TryGetValue((string)map["Id"], out published))
            {
                shown["LockTime"] = published.AddDays((int)store.Config["MapExpirationDays"]) - DateTime.UtcNow;
            }
            return shown;
        }

        /// <summary>
        /// PublishData into the signed-in player's slot (0 to MaxPlayerPublicMaps - 1): the map
        /// gets an id and the run's best lap as its TargetTime; the run goes on the map's league
        /// board with the ghost. The answer is the map.
        /// </summary>
        private static object Publish(Store store, ApiRequest request)
        {
            JObject player = request.RequirePlayer();
            string playerId = (string)player["Id"];
            int slot = (int)request.Body["Slot"];
            JObject map = (JObject)request.Body["MapData"];
            if (slot < 0 || slot >= (int)store.Config["MaxPlayerPublicMaps"] || map == null || string.IsNullOrEmpty((string)map["BlockCharacters"]))
            {
                throw new ApiException(400, "No slot " + slot + " or no map.");
            }
            string id = Guid.NewGuid().ToString();
            map["Id"] = id;
            map["TargetTime"] = request.Body["Highscore"]["BestLap"];
            store.Maps[id] = map;
            store.Creators[id] = playerId;
            store.Published[id] = DateTime.UtcNow;
            store.Tracks[playerId + "/" + slot] = new JObject { ["MapData"] = map, ["Slot"] = slot, ["RewardData"] = new JObject { ["RewardId"] = id, ["Coins"] = 0 } };
            request.Body["Highscore"]["MapId"] = id;
            bool lapImproved, totalImproved;
            JObject run = HighscoreRoutes.Keep(store, player, (JObject)request.Body["Highscore"], HighscoreRoutes.LEAGUE, out lapImproved, out totalImproved);
            GhostRoutes.Keep(store, run, (JObject)request.Body["GhostCarData"]);
            return map;
        }

        /// <summary>
        /// Empties the signed-in player's slot; the answer is the map it held (null when empty),
        /// which stays known as a cleared map.
        /// </summary>
        private static object Clear(Store store, string playerId, string slot)
        {
            JObject track;
            if (!store.Tracks.TryGetValue(playerId + "/" + slot, out track))
            {
                return null;
            }
            store.Tracks.Remove(playerId + "/" + slot);
            return track["MapData"];
        }

        /// <summary>
        /// A published map that no slot holds any longer or that is past MapExpirationDays.
        /// </summary>
        public static bool Cleared(Store store, string mapId)
        {
            DateTime published;
            return store.Published.TryGetValue(mapId, out published) && (!store.Tracks.Values.Any(t => (string)t["MapData"]["Id"] == mapId)
                || published.AddDays((int)store.Config["MapExpirationDays"]) <= DateTime.UtcNow);
        }

        /// <summary>
        /// MyTrack of the "player/slot" key, or null for an empty slot: votes out of the players
        /// who ran the map other than its creator, and whether the cup or the event uses it.
        /// </summary>
        public static object Track(Store store, string key)
        {
            JObject track;
            if (!store.Tracks.TryGetValue(key, out track))
            {
                return null;
            }
            string mapId = (string)track["MapData"]["Id"];
            JObject shown = (JObject)track.DeepClone();
            shown["MapData"] = Describe(store, (JObject)track["MapData"], true);
            shown["TotalVotes"] = Voters(store, mapId).Count;
            shown["MaxVotes"] = store.Scores.Where(r => (string)r["MapId"] == mapId && (string)r["Player"]["Id"] != store.Creators[mapId])
                .Select(r => (string)r["Player"]["Id"]).Distinct().Count();
            shown["IsInCup"] = store.Data["Cup"]["Maps"].Any(m => (string)m["Id"] == mapId);
            shown["IsInEvent"] = (string)store.Data["Event"]["Map"]["Id"] == mapId;
            return shown;
        }

        /// <summary>
        /// MapPreview of the map for the player: completed when the player has a run of the type
        /// on it (in the pool, when given); its creator; its votes as Score.
        /// </summary>
        public static JObject Preview(Store store, JObject map, string playerId, int type, string pool)
        {
            string mapId = (string)map["Id"];
            string creator;
            store.Creators.TryGetValue(mapId, out creator);
            return new JObject
            {
                ["IsCompleted"] = HighscoreRoutes.RunOf(HighscoreRoutes.Runs(store, type, mapId, pool), playerId) != null,
                ["MapData"] = Describe(store, map, true),
                ["Creator"] = creator == null ? null : ProfileRoutes.Compact(store.Players[creator]),
                ["Score"] = Voters(store, mapId).Count
            };
        }

        public static HashSet<string> Voters(Store store, string mapId)
        {
            return Store.Set(store.Votes, mapId);
        }

        /// <summary>
        /// CustomQuery of the map id: the signed-in player's vote, counted once and refused on the
        /// player's own map; each new vote adds VoteRewardCoins to the creator's track reward. The
        /// answer is the map's vote count.
        /// </summary>
        private static object Vote(Store store, ApiRequest request)
        {
            string playerId = (string)request.RequirePlayer()["Id"];
            string mapId = (string)Get(store, (string)request.Body["FirstItem"])["Id"];
            string creator;
            store.Creators.TryGetValue(mapId, out creator);
            if (creator == playerId)
            {
                throw new ApiException(403, "A player cannot vote for its own map.");
            }
            JObject track = store.Tracks.Values.FirstOrDefault(t => (string)t["MapData"]["Id"] == mapId);
            if (Voters(store, mapId).Add(playerId) && track != null)
            {
                track["RewardData"]["Coins"] = (int)track["RewardData"]["Coins"] + (int)store.Data["VoteRewardCoins"];
            }
            return Voters(store, mapId).Count;
        }
    }
}
