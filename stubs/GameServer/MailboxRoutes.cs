// Part of the RaceCentral backend stand-in: the players' mailboxes (server messages, cup and event
// results with their rewards) and the rewards their published tracks earned.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class MailboxRoutes
    {
        public static void Register(Server server)
        {
            Store store = server.Store;
            server.Map("GET", "player/mailbox", request => Messages(store, request.Require("userId")));
            server.Map("POST", "player/mailbox/claim", request => Claim(server, request));
            server.Map("POST", "player/mytracks/claim", request => ClaimTrack(server, request));
        }

        public static JObject Mailbox(Store store, string playerId)
        {
            JObject mailbox;
            if (!store.Mailboxes.TryGetValue(playerId, out mailbox))
            {
                mailbox = store.Mailboxes[playerId] = new JObject { ["ServerMessages"] = new JArray(), ["CupResults"] = new JArray(), ["EventResults"] = new JArray() };
            }
            return mailbox;
        }

        /// <summary>
        /// The Mailbox with MyTracksRewards: the rewards of the player's tracks that hold coins.
        /// </summary>
        private static object Messages(Store store, string playerId)
        {
            ProfileRoutes.Get(store, playerId);
            JObject mailbox = (JObject)Mailbox(store, playerId).DeepClone();
            mailbox["MyTracksRewards"] = new JArray(store.TracksOf(playerId).Where(t => (int)t["RewardData"]["Coins"] > 0).Select(t => t["RewardData"].DeepClone()));
            return mailbox;
        }

        /// <summary>
        /// CustomQuery of a reward id of the signed-in player's cup or event results: the reward
        /// is credited and its result leaves the mailbox; the answer is the id.
        /// </summary>
        private static object Claim(Server server, ApiRequest request)
        {
            JObject player = request.RequirePlayer();
            JObject mailbox = Mailbox(server.Store, (string)player["Id"]);
            JToken result = mailbox["CupResults"].Concat(mailbox["EventResults"]).FirstOrDefault(r => (string)r["RewardData"]["RewardId"] == (string)request.Body["FirstItem"]);
            if (result == null)
            {
                throw new ApiException(404, "No reward " + request.Body["FirstItem"] + ".");
            }
            result.Remove();
            server.Hub.Credit(player, (JObject)result["RewardData"]);
            return request.Body["FirstItem"];
        }

        /// <summary>
        /// CustomQuery of a map id of the signed-in player's tracks: its reward is credited and
        /// starts again from nothing; the answer is the credited RewardData.
        /// </summary>
        private static object ClaimTrack(Server server, ApiRequest request)
        {
            JObject player = request.RequirePlayer();
            JObject track = server.Store.TracksOf((string)player["Id"]).FirstOrDefault(t => (string)t["MapData"]["Id"] == (string)request.Body["FirstItem"]);
            if (track == null)
            {
                throw new ApiException(404, "No track of the player with map " + request.Body["FirstItem"] + ".");
            }
            JObject reward = (JObject)track["RewardData"].DeepClone();
            track["RewardData"]["Coins"] = 0;
            server.Hub.Credit(player, reward);
            return reward;
        }
    }
}
