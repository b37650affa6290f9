// Part of the RaceCentral backend stand-in: vehicle ids and the players' garages. A vehicle is
// one set of code, skin and upgrades; the same set always gets the same id.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class VehicleRoutes
    {
        private static readonly string[] FIELDS = { "Code", "Skin", "GripUpgrades", "TopSpeedUpgrades", "TurnSpeedUpgrades" };

        public static void Register(Server server)
        {
            Store store = server.Store;
            server.Map("POST", "vehicle/getid", request => Id(store, (JObject)request.Body));
            server.Map("GET", "vehicle", request => Garage(store, request.RequirePlayer()).Contains(request.Require("vehicleId")));
            server.Map("POST", "player/vehicle", request =>
            {
                string id = Id(store, (JObject)request.Body);
                Garage(store, request.RequirePlayer()).Add(id);
                return id;
            });
        }

        /// <summary>
        /// The id of the vehicle with the same code, skin and upgrades, registered when new.
        /// </summary>
        private static string Id(Store store, JObject vehicle)
        {
            if (string.IsNullOrEmpty((string)vehicle["Code"]))
            {
                throw new ApiException(400, "Code is missing.");
            }
            JObject known = store.Vehicles.Values.FirstOrDefault(v => FIELDS.All(key => (string)v[key] == (string)vehicle[key]));
            if (known == null)
            {
                known = new JObject(FIELDS.Select(key => new JProperty(key, vehicle[key])));
                known["Id"] = Guid.NewGuid().ToString();
                store.Vehicles[(string)known["Id"]] = known;
            }
            return (string)known["Id"];
        }

        private static HashSet<string> Garage(Store store, JObject player)
        {
            return Store.Set(store.Garages, (string)player["Id"]);
        }
    }
}
