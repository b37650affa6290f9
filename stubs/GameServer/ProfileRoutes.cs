// Part of the RaceCentral backend stand-in: the player paths beside the login (profile posts,
// lookups, gamer card, track slots, search).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class ProfileRoutes
    {
        private static readonly string[] COMPACT = { "Id", "Nickname", "LeaguePoints", "FacebookId", "CountryCode", "AvatarCode" };
        private static readonly string[] TIERS = { "TourGoldTiers", "TourSilverTiers", "TourBronzeTiers", "TourConsolationTiers" };

        public static void Register(Server server)
        {
            Store store = server.Store;
            server.Map("POST", "player", request => Update(store, request));
            server.Map("GET", "player", request => Find(store, request, player => player));
            server.Map("GET", "player/compact", request => Find(store, request, Compact));
            server.Map("GET", "player/gamercard", request => GamerCard(store, Get(store, request.Require("userId"))));
            server.Map("GET", "player/mytracks", request => MapRoutes.Track(store, request.Require("userId") + "/" + request.Require("slot")));
            server.Map("GET", "player/search", request => store.Players.Values
                .Where(p => ((string)p["Nickname"] ?? "").IndexOf(request.Require("userName"), StringComparison.OrdinalIgnoreCase) >= 0).ToList());
        }

        /// <summary>
        /// The player's CompactPlayer form.
        /// </summary>
        public static JObject Compact(JObject player)
        {
            return new JObject(COMPACT.Select(key => new JProperty(key, player[key])));
        }

        public static JObject Get(Store store, string id)
        {
            return Store.Find(store.Players, id, "player");
        }

        /// <summary>
        /// A profile post (CompactPlayer or Player) of the signed-in player: nickname (a change is
        /// counted), avatar, country code and Facebook id (none when not sent) are taken as sent.
        /// The answer is the stored player.
        /// </summary>
        private static object Update(Store store, ApiRequest request)
        {
            JObject player = request.RequirePlayer();
            string id = (string)player["Id"];
            if ((string)request.Body["Id"] != id)
            {
                throw new ApiException(403, "A player can only update itself.");
            }
            if (string.IsNullOrEmpty((string)request.Body["Nickname"]))
            {
                throw new ApiException(400, "Nickname is missing.");
            }
            if ((string)request.Body["Nickname"] != (string)player["Nickname"])
            {
                int changes;
                store.NicknameChanges.TryGetValue(id, out changes);
                store.NicknameChanges[id] = changes + 1;
            }
            foreach (string key in new[] { "Nickname", "AvatarCode", "CountryCode", "FacebookId" })
            {
                player[key] = request.Body[key];
            }
            return player;
        }

        /// <summary>
        /// userIds names one player (answered alone) or several, comma-separated (a list).
        /// </summary>
        private static object Find(Store store, ApiRequest request, Func<JObject, JObject> shape)
        {
            string[] ids = request.Require("userIds").Split(',');
            List<JObject> players = ids.Select(id => shape(Get(store, id))).ToList();
            return ids.Length == 1 ? (object)players[0] : players;
        }

        /// <summary>
        /// PublicPlayer: the compact player with experience and team; the cup counted as finished
        /// with its standing once every cup map has the player's run; the finished tours with the
        /// tier of the player's run on each of their maps.
        /// </summary>
        private static object GamerCard(Store store, JObject player)
        {
            string id = (string)player["Id"];
            JObject card = Compact(player);
            card["Experience"] = player["Experience"];
            card["TeamData"] = player["TeamData"] == null || player["TeamData"].Type == JTokenType.Null ? null : TeamRoutes.Describe(store, store.Teams[(string)player["TeamData"]["Id"]]);
            int place = CupRoutes.Place(store, id);
            card["CupsFinishedTotal"] = place > 0 ? 1 : 0;
            for (int i = 1; i <= 3; i++)
            {
                card["Cup" + i + (i == 1 ? "st" : i == 2 ? "nd" : "rd") + "Places"] = place == i ? 1 : 0;
            }
            List<JObject> tours = store.Tours.Where(t => (string)t["PlayerId"] == id).ToList();
            card["ToursTotalCount"] = tours.Count;
            List<int?> tiers = tours.SelectMany(t => ((string)t["MapIds"]).Split(',')).Select(mapId => TourRoutes.PlayerTier(store, mapId, id)).ToList();
            for (int i = 0; i < TIERS.Length; i++)
            {
                card[TIERS[i]] = tiers.Count(tier => tier == i);
            }
            return card;
        }
    }
}
