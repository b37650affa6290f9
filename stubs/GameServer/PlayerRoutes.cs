// Part of the RaceCentral backend stand-in: the login.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class PlayerRoutes
    {
        public static void Register(Server server)
        {
            Store store = server.Store;
            server.Map("POST", "player/login", request => Login(store, request));
        }

        /// <summary>
        /// The body is the device's DeviceInfo; its UniqueId finds the player or creates one. The
        /// answer is a LoginPlayerResult.
        /// </summary>
        private static object Login(Store store, ApiRequest request)
        {
            JObject player = store.LoginDevice((string)request.Body["UniqueId"]);
            string id = (string)player["Id"];
            int changes;
            store.NicknameChanges.TryGetValue(id, out changes);

            return new JObject
            {
                ["Player"] = player.DeepClone(),
                ["LevelCaps"] = store.Data["LevelCaps"],
                ["LeagueRankCaps"] = store.Data["LeagueRankCaps"],
                ["Maps"] = new JArray(store.TracksOf(id).Select(track => track["MapData"])),
                ["RaceCentralConfig"] = store.Config,
                ["IsNicknameChangeAllowed"] = changes < (int)store.Config["NickNameChangesAllowed"]
            };
        }
    }
}
