/*
 * Each test logs in to a fresh BackendServer, calls one API group, and then checks two things: the
 * callback's result, and the request line the server logged, read back through Sent and Body. Call
 * turns a callback API into a blocking call by running frames until the callback fires. Ok adds a
 * success assertion that carries the server's error message. Other and As let a test act as a
 * second player by swapping MobileApp.Instance.UserId. Cup and Event each post one score as the
 * current user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellaria.Azure;
using Bellaria.Facebook;
using Bellaria.GhostSystem;
using Newtonsoft.Json.Linq;
using RaceCentral.Azure.Models;
using UnityEngine;
using Xunit;
using static BackendServer;
using static RaceCentralClient;

/// <summary>
/// Each API group of RaceCentralClient through its own static calls after the login: the request
/// the server got, the Result handed back, and the group's error path.
/// </summary>
public class BackendApiTests
{
    /// <summary>
    /// These are the pool ids the server returns from CupApi.Join("cup-1") and
    /// EventApi.Join("event-1"), as CupCalls and EventAndMailboxCalls assert.
    /// </summary>
    const string Pool = "cup-1-pool-1", EventPool = "event-1-pool-1";

    /// <summary>
    /// The server's log callback fills this list while Sent reads it, so every access takes the
    /// lock.
    /// </summary>
    readonly List<string> log = new List<string>();

    /// <summary>
    /// A fresh backend logged into, a popup manager for fatal errors and the server's request log.
    /// </summary>
    BackendServer LoggedIn()
    {
        BackendServer backend = new BackendServer();
        // The hook is set before Login so that the login's own requests are logged too.
        backend.Server.Log = line => { lock (log) log.Add(line); };
        backend.Login();
        Ui.Popups();
        return backend;
    }

    /// <summary>
    /// The last logged "status METHOD path?query body" of start ("200 GET map"), or null.
    /// </summary>
    string Sent(string start)
    {
        // A line matches when it equals start, or continues with a space (a body) or a question
        // mark (a query). So "200 GET map" never matches "200 GET map/clear". LastOrDefault picks
        // the most recent such call.
        lock (log) return log.LastOrDefault(line => line == start || line.StartsWith(start + " ") || line.StartsWith(start + "?"));
    }

    JObject Body(string start)
    {
        // Strips the matched prefix and parses the rest as the JSON body. A matching line must
        // exist, because a null from Sent throws on Substring.
        return JObject.Parse(Sent(start).Substring(start.Length));
    }

    static Result<T> Call<T>(Action<Action<Result<T>>> call)
    {
        // The callback can fire on a later frame, so result is polled. Until fails the test if it
        // stays null past the default timeout.
        Result<T> result = null;
        call(r => result = r);
        Until(() => result != null);
        return result;
    }

    static T Ok<T>(Action<Action<Result<T>>> call)
    {
        Result<T> result = Call(call);
        // The error message becomes the assertion text, so a failed call shows the server's
        // reason.
        Assert.True(result.Success, result.Error?.Message);
        return result.Data;
    }

    /// <summary>
    /// A second player the server knows (another device's login) and calls made as that player.
    /// </summary>
    internal static string Other(BackendServer backend, string device = "other")
    {
        // Logs the device in directly on the server's store, without the client, and returns the
        // Id field of the stored player.
        return (string)backend.Server.Store.LoginDevice(device)["Id"];
    }

    internal static void As(string playerId, Action calls)
    {
        // The real user id is saved first, and finally restores it even when an assertion inside
        // calls throws.
        string me = MobileApp.Instance.UserId;
        MobileApp.Instance.UserId = playerId;
        try { calls(); }
        finally { MobileApp.Instance.UserId = me; }
    }

    internal static PostCupScoreResult Cup(string mapId, float lap)
    {
        return Ok<PostCupScoreResult>(cb => HighscoreApi.SendCupScore(mapId, new List<float> { lap }, null, "cup-1", Pool, cb));
    }

    internal static PostEventScoreResult Event(float lap)
    {
        return Ok<PostEventScoreResult>(cb => HighscoreApi.SendEventScore("map-4", "event-1", EventPool, lap, null, cb));
    }

    [Fact]
    public void PlayerCalls()
    {
        using BackendServer backend = LoggedIn();
        new GameObject("Avatars").AddComponent<AvatarManager>();
        string me = CurrentPlayer.Id;
        // With German as the system language, the server receives CountryCode "ger", which is
        // checked below.
        Application.systemLanguage = SystemLanguage.German;
        PlayerApi.UpdateBasicInfo("Speedy", "AVATAR3");
        Until(() => CurrentPlayer.Nickname == "Speedy");
        Assert.Equal("ger", (string)Body("200 POST player")["CountryCode"]);

        // An empty Facebook id throws NullReferenceException at the call itself.
        Assert.Throws<NullReferenceException>(() => PlayerApi.ConnectedToFacebook(new User { FBId = "" }));
        PlayerApi.ConnectedToFacebook(new User { FBId = "fb1", FirstName = "Ann", LastName = "Lee" });
        Until(() => CurrentPlayer.FacebookId == "fb1");
        // The nickname is built from the first initial and the last name, so Ann Lee becomes
        // A.Lee, and the avatar code becomes FACEBOOK.
        Assert.Equal(("A.Lee", "FACEBOOK"), (CurrentPlayer.Nickname, CurrentPlayer.AvatarCode));

        // A duplicated id still yields two players, and the query joins the ids with a comma.
        Assert.Equal(2, Ok<List<Player>>(cb => PlayerApi.GetPlayers(new[] { me, me }, cb)).Count);
        Assert.EndsWith("?userIds=" + me + "," + me, Sent("200 GET player"));

        // After the CHOSEN_NICKNAME pref is deleted, disconnecting ends in the server's "Nickname
        // is missing." error. It is shown through the popup manager set up in LoggedIn.
        PlayerPrefs.DeleteKey("CHOSEN_NICKNAME");
        PlayerApi.DisconnectFacebook();
        Until(() => PopupManager.instance.IsPopUpOpen);
        Assert.Equal("Nickname is missing.", PopupManager.instance.CurrentNotification.Text);
    }

    [Fact]
    public void VehicleCalls()
    {
        using BackendServer backend = LoggedIn();
        VehicleData car = new VehicleData { Code = "Street3", GripUpgrades = 2 };
        // The id returned for the car counts as owned only after UpdateGarage has stored the same
        // car.
        string id = Ok<string>(cb => VehicleApi.GetId(car, cb));
        Assert.Equal(2, (int)Body("200 POST vehicle/getid")["GripUpgrades"]);
        Ok<string>(cb => PlayerApi.VehicleApi.UpdateGarage(car, cb));
        Assert.True(Ok<bool>(cb => VehicleApi.IsOwned(id, cb)));
        // A vehicle without a Code comes back as a failed Result carrying the server's message,
        // not as an exception.
        Assert.Equal("Code is missing.", Call<string>(cb => VehicleApi.GetId(new VehicleData(), cb)).Error.Message);
    }

    [Fact]
    public void GhostCalls()
    {
        using BackendServer backend = LoggedIn();
        // The overload without a callback throws ArgumentNullException, and Sent confirms that no
        // ghost was posted.
        Assert.Throws<ArgumentNullException>(() => GhostApi.SendGhost("h", "fram", "1"));
        Assert.Null(Sent("200 POST ghost"));
        // The ghost is sent against the highscore id of a tour score posted first.
        string run = Ok<PostTourScoreResult>(cb => HighscoreApi.SendTourScore("map-1", new List<float> { 30f }, null, cb)).PlayerScore.Highscore.Id;
        Ok<string>(cb => GhostApi.SendGhost(run, "frames", GhostManager.Version, cb));
        Assert.Equal(run, (string)Body("200 POST ghost")["Highscore"]["Id"]);
        Assert.Equal("frames", Ok<GhostCarData>(cb => GhostApi.GetPersonalBest("map-1", ScoreType.League, cb)).Data);
        Assert.EndsWith("?mapId=map-1&scoreType=League", Sent("200 GET ghost/personal"));
    }

    [Fact]
    public void MapDataCalls()
    {
        using BackendServer backend = LoggedIn();
        List<float> laps = new List<float> { 31.2f, 30.8f };
        VehicleData van = new VehicleData { Code = "CAR1" };
        // An empty decorations string throws, shows "decorations is empty!" in a popup, and posts
        // nothing.
        Assert.Throws<ArgumentNullException>(() => MapDataApi.Send(0, 10, "1,2", "0,1", "0,0", "", 62f, laps, van, "ghost-data", r => { }));
        Assert.Equal("decorations is empty!", PopupManager.instance.CurrentNotification.Text);
        Assert.Null(Sent("200 POST map"));

        MapData map = Ok<MapData>(cb => MapDataApi.Send(1, 10, "1,2", "0,1", "0,0", "0,0", 62f, laps, van, "ghost-data", cb));
        JObject sent = Body("200 POST map");
        // Laps 31.2 and 30.8 give a best lap of 30.8, while Total is the 62 passed in. It is
        // rounded to three places before the comparison.
        Assert.Equal((1, 30.8f, 62f), ((int)sent["Slot"], (float)sent["Highscore"]["BestLap"], (float)Math.Round((float)sent["Highscore"]["Total"], 3)));
        Assert.Equal(map.Id, Ok<MapData>(cb => MapDataApi.Clear(1, cb)).Id);
        Assert.EndsWith("?slot=1", Sent("200 GET map/clear"));
    }

    [Fact]
    public void TourCalls()
    {
        using BackendServer backend = LoggedIn();
        Assert.Equal(3, Ok<List<TourMapPreview>>(cb => TourApi.GetRandom(3, cb)).Count);
        // Only the count is passed; the other two flags reach the query as True.
        Assert.EndsWith("?count=3&excludePlayed=True&excludeCleared=True", Sent("200 GET tour/preview"));
        Ok<string>(cb => TourApi.PostTourScores(new[] { "map-1", "map-2" }, cb));
        Assert.Equal("map-1,map-2", (string)Body("200 POST tour")["SecondItem"]);
    }

    [Fact]
    public void HighscoreCalls()
    {
        using BackendServer backend = LoggedIn();
        PostTourScoreResult posted = Ok<PostTourScoreResult>(cb => HighscoreApi.SendTourScore("map-1", new List<float> { 31f, 29f }, null, cb));
        JObject sent = (JObject)Body("200 POST highscore/tour")["FirstItem"];
        // Laps 31 and 29 give BestLap 29, the smaller, and Total 60, their sum.
        Assert.Equal((29f, 60f, "map-1"), ((float)sent["BestLap"], (float)sent["Total"], (string)sent["MapId"]));
        Assert.Equal(29f, posted.PlayerScore.Highscore.BestLap);

        TourScoreResult board = Ok<TourScoreResult>(cb => HighscoreApi.GetTourScore("map-1", 5, SortBy.BestLap, FilterBy.Global, cb, 1, new string[0]));
        // An empty friend list goes out as friendIds=EMPTY, and the offset of 1 is placed after
        // filterBy.
        Assert.EndsWith("?mapId=map-1&limit=5&sortBy=BestLap&filterBy=Global&offset=1&friendIds=EMPTY", Sent("200 GET highscore/tour"));
        Assert.Equal(CurrentPlayer.Id, board.PlayerScore.Highscore.Player.Id);
        // An empty map id throws NullReferenceException at the call, before any callback.
        Assert.Throws<NullReferenceException>(() => HighscoreApi.GetTourScore("", 10, SortBy.Total, FilterBy.Global, r => { }));
    }

    [Fact]
    public void RatingCalls()
    {
        using BackendServer backend = LoggedIn();
        Assert.Equal(1, Ok<int>(cb => RatingApi.Vote("map-1", cb)));
        Assert.Equal("map-1", (string)Body("200 POST map/rating")["FirstItem"]);
        Assert.True(Ok<bool>(cb => RatingApi.HasRated(CurrentPlayer.Id, "map-1", cb)));
        Assert.EndsWith("&mapId=map-1", Sent("200 GET map/rating/hasrated"));
        // A vote for map-9 comes back as a failed Result.
        Assert.False(Call<int>(cb => RatingApi.Vote("map-9", cb)).Success);
    }

    [Fact]
    public void LeagueCalls()
    {
        using BackendServer backend = LoggedIn();
        string me = CurrentPlayer.Id;
        Assert.Equal(me, Ok<LeagueStatistics>(cb => LeagueApi.GetLeagueStatistics(me, cb)).PlayerScore.Player.Id);
        Assert.EndsWith("?userId=" + me, Sent("200 GET league/stats"));
        Assert.Equal(1, Ok<int>(cb => LeagueApi.GetPlayerRank(cb)));
    }

    [Fact]
    public void CupCalls()
    {
        using BackendServer backend = LoggedIn();
        string me = CurrentPlayer.Id;
        // Joining an unknown cup fails; joining cup-1 returns Pool.
        Assert.False(Call<string>(cb => CupApi.Join("cup-9", cb)).Success);
        Assert.Equal(Pool, Ok<string>(cb => CupApi.Join("cup-1", cb)));
        Assert.Equal("cup-1", (string)Body("200 POST cup/join")["FirstItem"]);
        Ok<PostCupScoreResult>(cb => HighscoreApi.SendCupScore("map-2", new List<float> { 33f }, null, "cup-1", Pool, cb));
        // Positions hold one entry per cup track: the score on map-2 fills the second of three
        // places with 1, and the others stay null.
        Assert.Equal(new int?[] { null, 1, null }, Ok<List<int?>>(cb => CupApi.GetCupPositions(me, Pool, cb)));
        Assert.EndsWith("?userId=" + me + "&cupPoolId=" + Pool, Sent("200 GET cup/positions"));
    }

    [Fact]
    public void EventAndMailboxCalls()
    {
        using BackendServer backend = LoggedIn();
        Assert.Equal(EventPool, Ok<string>(cb => EventApi.Join("event-1", cb)));
        Ok<PostEventScoreResult>(cb => HighscoreApi.SendEventScore("map-4", "event-1", EventPool, 40f, null, cb));
        // The single 40-second lap is the only top score, with a total of 40.
        Assert.Equal(40f, Ok<EventStatistics>(cb => EventApi.GetStatistics(EventPool, cb)).TopScores.Single().Total);
        Assert.EndsWith("?eventPoolId=" + EventPool, Sent("200 GET event/stats"));
        Assert.Equal(1, Ok<int>(cb => EventApi.Finish("map-4", cb)));
        Assert.Equal("map-4", (string)Body("200 POST highscore/event/finish")["SecondItem"]);

        // Finishing the event leaves one event result in the mailbox. Its reward id can be claimed
        // once, and a second claim of the same id fails.
        string reward = Ok<Mailbox>(cb => MailboxApi.GetMessages(cb)).EventResults.Single().RewardData.RewardId;
        Assert.Equal(reward, Ok<string>(cb => MailboxApi.TryClaimReward(reward, cb)));
        Assert.Equal(reward, (string)Body("200 POST player/mailbox/claim")["FirstItem"]);
        Assert.False(Call<string>(cb => MailboxApi.TryClaimReward(reward, cb)).Success);
    }

    [Fact]
    public void DataCalls()
    {
        using BackendServer backend = LoggedIn();
        PlayerGameData backup = Ok<PlayerGameData>(cb => DataApi.Backup("device", "{\"Coins\":5}", "3", cb));
        // The backup request carries device info with client version 1.0.0.
        Assert.Equal("1.0.0", (string)Body("200 POST gamedata")["DeviceInfo"]["ClientVersion"]);
        PlayerGameData restored = Ok<PlayerGameData>(cb => DataApi.Restore(backup.TicketId, cb));
        // Restoring by the backup's ticket returns both the data string and the serialization
        // version unchanged.
        Assert.Equal(("{\"Coins\":5}", "3"), (restored.DataString, restored.SerializationVersion));
        Assert.False(Call<PlayerGameData>(cb => DataApi.Restore("NOTICKET", cb)).Success);
    }

    [Fact]
    public void TeamCalls()
    {
        using BackendServer backend = LoggedIn();
        TeamData team = Ok<TeamData>(cb => TeamApi.Create("Drifters", "We drift", "DE", "TEAM3", TeamVisibility.Public, cb));
        Assert.Equal("TEAM3", (string)Body("200 POST team")["AvatarCode"]);
        // "drift" finds "Drifters", so the search ignores case.
        Assert.Equal(team.Id, Ok<List<TeamCompactData>>(cb => TeamApi.Search("drift", cb)).Single().Id);
        Assert.False(Call<TeamData>(cb => TeamApi.Join("team-9", cb)).Success);
    }

    [Fact]
    public void UtilAndStatsCalls()
    {
        using BackendServer backend = LoggedIn();
        // SendError takes no callback, so the test runs frames until the request shows up in the
        // log.
        UtilApi.SendError("boom", "at start");
        Until(() => Sent("200 POST error") != null);
        Assert.Equal("at start", (string)Body("200 POST error")["SecondItem"]);
        // The fourth argument sets league points to 5. Neither this call nor ResetStats takes a
        // callback, so frames run until CurrentPlayer shows each change.
        StatsApi.CheatStats(0, 0, 0, 5);
        Until(() => CurrentPlayer.LeaguePoints == 5);
        UtilApi.ResetStats();
        Until(() => CurrentPlayer.LeaguePoints == 0);
    }
}
