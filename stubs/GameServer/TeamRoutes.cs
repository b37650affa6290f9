// Part of the RaceCentral backend stand-in: teams. A team's score is its members' league points;
// a player is in one team at most, which its Player.TeamData names.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class TeamRoutes
    {
        private static readonly string[] COMPACT = { "Id", "Name", "AvatarCode", "CountryCode", "Score" };

        /// <summary>
        /// TeamRole values.
        /// </summary>
        private const int MEMBER = 0, LEADER = 1;

        public static void Register(Server server)
        {
            Store store = server.Store;
            server.Map("GET", "team", request => Describe(store, Find(store, request.Require("teamId"))));
            server.Map("GET", "team/search", request => Compacts(store, store.Teams.Values
                .Where(t => (int)t["Visibility"] == 0 && ((string)t["Name"]).IndexOf(request.Require("teamName"), StringComparison.OrdinalIgnoreCase) >= 0)));
            server.Map("GET", "team/rankings", request => Compacts(store, store.Teams.Values).OrderByDescending(t => (int)t["Score"]).ToList());
            server.Map("POST", "team", request => Create(store, request));
            server.Map("POST", "team/join", request => Join(store, request.RequirePlayer(), Find(store, (string)request.Body["FirstItem"])));
            server.Map("POST", "team/leave", request => Leave(store, request.RequirePlayer(), Find(store, (string)request.Body["Id"])));
        }

        private static JObject Find(Store store, string teamId)
        {
            return Store.Find(store.Teams, teamId, "team");
        }

        /// <summary>
        /// TeamData: the stored team with its members (compact players and roles) and score.
        /// </summary>
        public static JObject Describe(Store store, JObject team)
        {
            JObject shown = (JObject)team.DeepClone();
            shown["TeamMembers"] = new JArray(team["Members"].Select(m => new JObject { ["Player"] = ProfileRoutes.Compact(store.Players[(string)m["Id"]]), ["TeamRole"] = m["TeamRole"] }));
            shown["Score"] = team["Members"].Sum(m => (int)store.Players[(string)m["Id"]]["LeaguePoints"]);
            shown.Remove("Members");
            return shown;
        }

        private static List<JObject> Compacts(Store store, IEnumerable<JObject> teams)
        {
            return teams.Select(t => Describe(store, t)).Select(t => new JObject(COMPACT.Select(key => new JProperty(key, t[key])))).ToList();
        }

        /// <summary>
        /// TeamData of a new team led by the signed-in player, who must be in no team; its name
        /// must be new. MaxMembers is the data file's TeamMaxMembers.
        /// </summary>
        private static object Create(Store store, ApiRequest request)
        {
            JObject player = request.RequirePlayer();
            string name = (string)request.Body["Name"];
            if (string.IsNullOrWhiteSpace(name) || store.Teams.Values.Any(t => string.Equals((string)t["Name"], name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ApiException(409, "The team name is empty or taken.");
            }
            JObject team = (JObject)request.Body.DeepClone();
            team["Id"] = Guid.NewGuid().ToString();
            team["MaxMembers"] = store.Data["TeamMaxMembers"];
            team["Members"] = new JArray();
            object created = Join(store, player, team, LEADER);
            store.Teams[(string)team["Id"]] = team;
            return created;
        }

        /// <summary>
        /// Adds the player, who must be in no team, to a public team that has room (a new team's
        /// leader to its own); the player's TeamData names it. The answer is the TeamData.
        /// </summary>
        private static object Join(Store store, JObject player, JObject team, int role = MEMBER)
        {
            if (player["TeamData"] != null && player["TeamData"].Type != JTokenType.Null)
            {
                throw new ApiException(409, "The player is in a team already.");
            }
            if (role == MEMBER && ((int)team["Visibility"] != 0 || team["Members"].Count() >= (int)team["MaxMembers"]))
            {
                throw new ApiException(403, "The team is private or full.");
            }
            ((JArray)team["Members"]).Add(new JObject { ["Id"] = player["Id"], ["TeamRole"] = role });
            JObject shown = Describe(store, team);
            player["TeamData"] = new JObject(COMPACT.Select(key => new JProperty(key, shown[key])));
            return shown;
        }

        /// <summary>
        /// Takes the player out of its team; a leaving leader hands the lead to the next member,
        /// and the last member's leaving ends the team. The answer is the team as it is left.
        /// </summary>
        private static object Leave(Store store, JObject player, JObject team)
        {
            JToken member = team["Members"].FirstOrDefault(m => (string)m["Id"] == (string)player["Id"]);
            if (member == null)
            {
                throw new ApiException(403, "The player is not in the team.");
            }
            member.Remove();
            player["TeamData"] = null;
            if ((int)member["TeamRole"] == LEADER && team["Members"].Any())
            {
                team["Members"][0]["TeamRole"] = LEADER;
            }
            if (!team["Members"].Any())
            {
                store.Teams.Remove((string)team["Id"]);
            }
            return Describe(store, team);
        }
    }
}
