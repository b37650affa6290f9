// Part of the RaceCentral backend stand-in: the login and the player paths.
using System.Collections.Generic;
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
            string deviceId = request.Body == null ? null : (string)request.Body["UniqueId"];
            if (string.IsNullOrEmpty(deviceId))
            {
                throw new ApiException(400, "UniqueId is missing.");
            }
            JObject player = store.LoginDevice(deviceId);
            string id = (string)player["Id"];

            int changes;
            store.NicknameChanges.TryGetValue(id, out changes);
            List<JObject> maps;
            store.PlayerMaps.TryGetValue(id, out maps);

            return new JObject
            {
                ["Player"] = player.DeepClone(),
                ["LevelCaps"] = store.Data["LevelCaps"],
                ["LeagueRankCaps"] = store.Data["LeagueRankCaps"],
                ["Maps"] = new JArray(maps ?? new List<JObject>()),
                ["RaceCentralConfig"] = store.Config,
                ["IsNicknameChangeAllowed"] = changes < (int)store.Config["NickNameChangesAllowed"]
            };
        }
    }
}
