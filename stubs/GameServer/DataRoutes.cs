// Part of the RaceCentral backend stand-in: game data backups, restored with their ticket until it
// expires after TicketExpirationMins, and the error reports the game sends.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class DataRoutes
    {
        public static void Register(Server server)
        {
            Store store = server.Store;
            server.Map("POST", "gamedata", request =>
            {
                JObject backup = (JObject)request.Body.DeepClone();
                backup["TicketId"] = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
                backup["Expires"] = DateTime.UtcNow.AddMinutes((int)store.Config["TicketExpirationMins"]);
                store.Backups[(string)backup["TicketId"]] = backup;
                return Ticket(backup);
            });
            server.Map("GET", "gamedata", request =>
            {
                JObject backup;
                if (!store.Backups.TryGetValue(request.Require("ticketId"), out backup) || (DateTime)backup["Expires"] <= DateTime.UtcNow)
                {
                    throw new ApiException(404, "No backup with ticket " + request.Query["ticketId"] + ".");
                }
                return Ticket(backup);
            });
            server.Map("POST", "error", request =>
            {
                store.Errors.Add(request.Body);
                return true;
            });
        }

        /// <summary>
        /// The backup as PlayerGameData, with the ticket's time left.
        /// </summary>
        private static JObject Ticket(JObject backup)
        {
            JObject data = (JObject)backup.DeepClone();
            data.Remove("Expires");
            data["TimeLeft"] = (DateTime)backup["Expires"] - DateTime.UtcNow;
            return data;
        }
    }
}
