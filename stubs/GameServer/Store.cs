// Part of the RaceCentral backend stand-in: what the server knows, in memory. The fixed data
// (config, level caps, league caps, the cup, the event and the player who made their maps) comes
// from ServerData.json beside the assembly; everything else is what the requests created.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Store
    {
        private const string DATA_FILE = "ServerData.json";

        public Store()
        {
            string folder = Path.GetDirectoryName(typeof(Store).Assembly.Location);
            Data = JObject.Parse(File.ReadAllText(Path.Combine(folder, DATA_FILE)));
            JObject creator = (JObject)Data["MapCreator"];
            Players[(string)creator["Id"]] = creator;
            foreach (JObject map in ((JArray)Data["Cup"]["Maps"]).Append(Data["Event"]["Map"]))
            {
                Maps[(string)map["Id"]] = map;
                Creators[(string)map["Id"]] = (string)creator["Id"];
            }
        }

        /// <summary>
        /// The contents of ServerData.json.
        /// </summary>
        public JObject Data { get; private set; }

        /// <summary>
        /// The RaceCentralConfig values sent on login.
        /// </summary>
        public JObject Config
        {
            get { return (JObject)Data["RaceCentralConfig"]; }
        }

        /// <summary>
        /// Players (in the Player model's shape) by id: the data file's map creator, then the logged in.
        /// </summary>
        public Dictionary<string, JObject> Players { get; } = new Dictionary<string, JObject>();

        /// <summary>
        /// The player id each device logged in as.
        /// </summary>
        public Dictionary<string, string> Devices { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Nickname changes made per player id; the login allows another while it is below the
        /// config's NickNameChangesAllowed.
        /// </summary>
        public Dictionary<string, int> NicknameChanges { get; } = new Dictionary<string, int>();

        /// <summary>
        /// Every stats change the hub applied: PlayerId, Transaction and ChangeType.
        /// </summary>
        public List<JObject> StatsChanges { get; } = new List<JObject>();

        /// <summary>
        /// When the server started; the cup and the event run from then for their LengthHours.
        /// </summary>
        public DateTime Started { get; } = DateTime.UtcNow;

        /// <summary>
        /// Maps (MapData) by id: the cup's and the event's from the data file, then the published.
        /// </summary>
        public Dictionary<string, JObject> Maps { get; } = new Dictionary<string, JObject>();

        /// <summary>
        /// Maps' creator (the data file's maps have the data file's) and published maps' publishing
        /// time by map id (a map no slot holds is cleared).
        /// </summary>
        public Dictionary<string, string> Creators { get; } = new Dictionary<string, string>();
        public Dictionary<string, DateTime> Published { get; } = new Dictionary<string, DateTime>();

        /// <summary>
        /// The players' track slots (MyTrack) by player id + "/" + slot.
        /// </summary>
        public Dictionary<string, JObject> Tracks { get; } = new Dictionary<string, JObject>();

        /// <summary>
        /// Every player's best run per board (highscore with Id, ScoreType, MapId and the cup or
        /// event ids), and the ghosts (GhostCarData) by highscore id.
        /// </summary>
        public List<JObject> Scores { get; } = new List<JObject>();
        public Dictionary<string, JObject> Ghosts { get; } = new Dictionary<string, JObject>();

        /// <summary>
        /// Voter ids by map id; players who joined by cup or event pool id.
        /// </summary>
        public Dictionary<string, HashSet<string>> Votes { get; } = new Dictionary<string, HashSet<string>>();
        public Dictionary<string, HashSet<string>> Joined { get; } = new Dictionary<string, HashSet<string>>();

        /// <summary>
        /// Vehicles (VehicleData) by id, and the vehicle ids each player's garage holds.
        /// </summary>
        public Dictionary<string, JObject> Vehicles { get; } = new Dictionary<string, JObject>();
        public Dictionary<string, HashSet<string>> Garages { get; } = new Dictionary<string, HashSet<string>>();

        /// <summary>
        /// Teams (TeamData with TeamMembers) by id; mailboxes (Mailbox) by player id; backups
        /// (PlayerGameData) by ticket id; finished tours (Id, PlayerId, MapIds); error reports.
        /// </summary>
        public Dictionary<string, JObject> Teams { get; } = new Dictionary<string, JObject>();
        public Dictionary<string, JObject> Mailboxes { get; } = new Dictionary<string, JObject>();
        public Dictionary<string, JObject> Backups { get; } = new Dictionary<string, JObject>();
        public List<JObject> Tours { get; } = new List<JObject>();
        public List<JToken> Errors { get; } = new List<JToken>();

        /// <summary>
        /// The item under the id; answers 404 when there is none.
        /// </summary>
        public static JObject Find(Dictionary<string, JObject> items, string id, string what)
        {
            JObject item;
            if (id == null || !items.TryGetValue(id, out item))
            {
                throw new ApiException(404, "No " + what + " " + id + ".");
            }
            return item;
        }

        /// <summary>
        /// The set under the key, added empty the first time.
        /// </summary>
        public static HashSet<string> Set(Dictionary<string, HashSet<string>> sets, string key)
        {
            HashSet<string> set;
            if (!sets.TryGetValue(key, out set))
            {
                set = sets[key] = new HashSet<string>();
            }
            return set;
        }

        public JObject FindPlayer(string id)
        {
            JObject player;
            return id != null && Players.TryGetValue(id, out player) ? player : null;
        }

        /// <summary>
        /// The player the device logged in as before, or a new one with the start stats.
        /// </summary>
        public JObject LoginDevice(string deviceId)
        {
            string id;
            if (Devices.TryGetValue(deviceId, out id))
            {
                return Players[id];
            }
            id = Guid.NewGuid().ToString();
            JObject player = new JObject { ["Id"] = id, ["Nickname"] = "Racer" + (Devices.Count + 1) };
            ResetStats(player);
            Players[id] = player;
            Devices[deviceId] = id;
            return player;
        }

        /// <summary>
        /// Puts the player's stats at the start values: the config's start coins and tickets.
        /// </summary>
        public void ResetStats(JObject player)
        {
            player["LeaguePoints"] = 0;
            player["Coins"] = Config["StartCoins"];
            player["Tickets"] = Config["StartTickets"];
            player["Experience"] = 0;
        }

        /// <summary>
        /// The track slots (MyTrack) the player's id keys.
        /// </summary>
        public IEnumerable<JObject> TracksOf(string playerId)
        {
            return Tracks.Where(t => t.Key.StartsWith(playerId + "/")).Select(t => t.Value);
        }

        /// <summary>
        /// A comma-separated list of the config as numbers.
        /// </summary>
        public float[] Numbers(string key)
        {
            return ((string)Config[key]).Split(',').Select(value => float.Parse(value, CultureInfo.InvariantCulture)).ToArray();
        }
    }
}
