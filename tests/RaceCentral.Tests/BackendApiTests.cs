using System;
using System.Collections.Generic;
using System.Linq;
using Bellaria.Azure;
using Bellaria.Facebook;
using Bellaria.GhostSystem;
using RaceCentral.Azure.Models;
using UnityEngine;
using Xunit;
using static BackendServer;
using static RaceCentralClient;

/// <summary>
/// Every API group of RaceCentralClient through its own static calls after the login, each
/// callback's Result read back.
/// </summary>
public class BackendApiTests
{
    const string Pool = "cup-1-pool-1", EventPool = "event-1-pool-1";

    readonly List<string> log = new List<string>();

    /// <summary>
    /// A fresh backend logged into, a popup manager for fatal errors and the server's request log.
    /// </summary>
    BackendServer LoggedIn()
    {
        BackendServer backend = new BackendServer();
        backend.Server.Log = line => { lock (log) log.Add(line); };
        backend.Login();
        Ui.Popups();
        return backend;
    }

    /// <summary>
    /// How many requests of "METHOD path" the server answered.
    /// </summary>
    int Sent(string request)
    {
        lock (log) return log.Count(line => line.EndsWith(" " + request));
    }

    static Result<T> Call<T>(Action<Action<Result<T>>> call)
    {
        Result<T> result = null;
        call(r => result = r);
        Until(() => result != null);
        return result;
    }

    static T Ok<T>(Action<Action<Result<T>>> call)
    {
        Result<T> result = Call(call);
        Assert.True(result.Success, result.Error?.Message);
        return result.Data;
    }

    /// <summary>
    /// A second player the server knows (another device's login) and calls made as that player.
    /// </summary>
    static string Other(BackendServer backend, string device = "other")
    {
        return (string)backend.Server.Store.LoginDevice(device)["Id"];
    }

    static void As(string playerId, Action calls)
    {
        string me = MobileApp.Instance.UserId;
        MobileApp.Instance.UserId = playerId;
        try { calls(); }
        finally { MobileApp.Instance.UserId = me; }
    }

    static MapData Publish()
    {
        return Ok<MapData>(cb => MapDataApi.Send(0, 10, "1,2", "0,1", "0,0", "0,0", 61f, new List<float> { 30f, 31f }, new VehicleData { Code = "CAR1" }, "ghost-data", cb));
    }

    static PostTourScoreResult Tour(string mapId, params float[] laps)
    {
        return Ok<PostTourScoreResult>(cb => HighscoreApi.SendTourScore(mapId, laps.ToList(), null, cb));
    }

    static PostCupScoreResult Cup(string mapId, float lap)
    {
        return Ok<PostCupScoreResult>(cb => HighscoreApi.SendCupScore(mapId, new List<float> { lap }, null, "cup-1", Pool, cb));
    }

    static PostEventScoreResult Event(float lap)
    {
        return Ok<PostEventScoreResult>(cb => HighscoreApi.SendEventScore("map-4", "event-1", EventPool, lap, null, cb));
    }

    [Fact]
    public void ProfilePostsReplaceThePlayerRaiseTheUpdateAndAFailureShowsTheFatalError()
    {
        using BackendServer backend = LoggedIn();
        AvatarManager avatars = new GameObject("Avatars").AddComponent<AvatarManager>();
        Player raised = null;
        PlayerUpdateEventHandler onUpdate = p => raised = p;
        OnPlayerUpdateEvent += onUpdate;
        Func<Player> Updated = () =>
        {
            Until(() => raised != null);
            Assert.Same(raised, CurrentPlayer);
            Player p = raised;
            raised = null;
            return p;
        };
        Application.systemLanguage = SystemLanguage.German;
        PlayerApi.UpdateBasicInfo("Speedy", "AVATAR3");
        Assert.Equal("Speedy", PlayerPrefs.GetString("CHOSEN_NICKNAME"));
        Player p = Updated();
        Assert.Equal(new[] { "Speedy", "AVATAR3", "ger", null }, new[] { p.Nickname, p.AvatarCode, p.CountryCode, p.FacebookId });
        PlayerApi.UpdateAvatar("AVATAR5");
        p = Updated();
        Assert.Equal(new[] { "Speedy", "AVATAR5", "ger" }, new[] { p.Nickname, p.AvatarCode, p.CountryCode });

        int posts = Sent("POST player");
        Assert.Throws<NullReferenceException>(() => PlayerApi.ConnectedToFacebook(new User { FBId = "", FirstName = "Ann", LastName = "Lee" }));
        PlayerApi.ConnectedToFacebook(new User { FBId = "fb1", FirstName = "Ann", LastName = "Lee" });
        p = Updated();
        Assert.Equal(posts + 1, Sent("POST player"));
        Assert.Equal(new[] { "A.Lee", "FACEBOOK", "fb1" }, new[] { p.Nickname, p.AvatarCode, p.FacebookId });

        avatars.CurrentAvatar = avatars.GetPlayerAvatar("AVATAR4", null, 80, null);
        PlayerApi.DisconnectFacebook();
        p = Updated();
        Assert.Equal(new[] { "Speedy", "AVATAR4", null }, new[] { p.Nickname, p.AvatarCode, p.FacebookId });

        PlayerPrefs.DeleteKey("CHOSEN_NICKNAME");
        PlayerApi.DisconnectFacebook();
        Until(() => PopupManager.instance.IsPopUpOpen);
        Assert.Equal("Nickname is missing.", PopupManager.instance.CurrentNotification.Text);
        Assert.Null(raised);
        OnPlayerUpdateEvent -= onUpdate;
    }

    [Fact]
    public void PlayerLookupsFindWhatTheServerHolds()
    {
        using BackendServer backend = LoggedIn();
        string me = CurrentPlayer.Id, other = Other(backend);
        Assert.Equal(CurrentPlayer.Nickname, Ok<Player>(cb => PlayerApi.GetPlayer(me, cb)).Nickname);
        Assert.False(Call<Player>(cb => PlayerApi.GetPlayer("nobody", cb)).Success);
        Assert.Equal(new[] { me, other }, Ok<List<Player>>(cb => PlayerApi.GetPlayers(new[] { me, other }, cb)).Select(p => p.Id));
        Assert.Equal("Racer2", Ok<CompactPlayer>(cb => PlayerApi.GetCompactPlayer(other, cb)).Nickname);
        Assert.Equal(2, Ok<List<CompactPlayer>>(cb => PlayerApi.GetCompactPlayers(new[] { me, other }, cb)).Count);
        Assert.Equal(new[] { other }, Ok<List<Player>>(cb => PlayerApi.Search("CER2", cb)).Select(p => p.Id));
        Assert.Null(Ok<MyTrack>(cb => PlayerApi.GetMyTrack(other, 0, cb)));

        Tour("map-1", 30f);
        Ok<string>(cb => TourApi.PostTourScores(new[] { "map-1" }, cb));
        PublicPlayer card = Ok<PublicPlayer>(cb => PlayerApi.GetGamerCard(me, cb));
        Assert.Equal(new[] { 1, 1, 0, 0 }, new[] { card.ToursTotalCount, card.TourGoldTiers, card.TourSilverTiers, card.CupsFinishedTotal });
    }

    [Fact]
    public void VehicleIdsFollowTheSetupAndTheGarageOwnsWhatItGot()
    {
        using BackendServer backend = LoggedIn();
        VehicleData car = new VehicleData { Code = "Street3", GripUpgrades = 2 };
        string id = Ok<string>(cb => VehicleApi.GetId(car, cb));
        Assert.NotEqual(id, Ok<string>(cb => VehicleApi.GetId(new VehicleData { Code = "Street3", GripUpgrades = 3 }, cb)));
        Assert.False(Ok<bool>(cb => VehicleApi.IsOwned(id, cb)));
        Assert.Equal(id, Ok<string>(cb => PlayerApi.VehicleApi.UpdateGarage(car, cb)));
        Assert.True(Ok<bool>(cb => VehicleApi.IsOwned(id, cb)));
    }

    [Fact]
    public void SendGhostChecksBeforeSendingAndASentGhostComesBackFromEveryList()
    {
        using BackendServer backend = LoggedIn();
        string me = CurrentPlayer.Id;
        Assert.Throws<ArgumentNullException>(() => GhostApi.SendGhost("", "frames", "1"));
        Assert.Throws<ArgumentNullException>(() => GhostApi.SendGhost("h", "fram", "1"));
        Assert.Throws<ArgumentNullException>(() => GhostApi.SendGhost("h", "frames", null));
        string tour = Tour("map-1", 31f, 30f).PlayerScore.Highscore.Id;
        string cup = Cup("map-1", 31f).PlayerScore.Highscore.Id;
        string ev = Event(30f).HighscoreId;
        Assert.Equal(0, Sent("POST ghost"));
        foreach (string id in new[] { tour, cup, ev })
        {
            Ok<string>(cb => GhostApi.SendGhost(id, "frames of " + id, GhostManager.Version, cb));
        }

        Assert.Equal("frames of " + tour, Ok<GhostCarData>(cb => GhostApi.GetGhostData(tour, cb)).Data);
        GhostCarData personal = Ok<GhostCarData>(cb => GhostApi.GetPersonalBest("map-1", ScoreType.League, cb));
        Assert.Equal((GhostType.Personal, tour, me), (personal.GhostType, personal.Highscore.Id, personal.Highscore.Player.Id));
        Assert.Equal(cup, Ok<GhostCarData>(cb => GhostApi.GetPersonalBest("map-1", ScoreType.Cup, cb)).Highscore.Id);
        Assert.Equal(tour, Ok<GhostCarData>(cb => GhostApi.GetBestGlobalGhostData("map-1", cb)).Highscore.Id);
        Assert.Equal(tour, Ok<GhostCarData>(cb => GhostApi.GetBestLeaguePoolGhostData("map-1", cb)).Highscore.Id);
        Assert.Equal(tour, Ok<List<GhostCarData>>(cb => GhostApi.GetRandomGhosts("map-1", 3, cb)).Single().Highscore.Id);
        Assert.Equal(GhostType.Friend, Ok<List<GhostCarData>>(cb => GhostApi.GetFriendsGhostData("map-1", ScoreType.League, new[] { me }, cb)).Single().GhostType);
        Assert.Empty(Ok<List<GhostCarData>>(cb => GhostApi.GetFriendsGhostData("map-1", ScoreType.League, new[] { "nobody" }, cb)));
        Assert.Equal(cup, Ok<GhostCarData>(cb => GhostApi.GetCupPoolMapBest("map-1", Pool, cb)).Highscore.Id);
        Assert.Equal(cup, Ok<List<GhostCarData>>(cb => GhostApi.GetCupPoolGhosts("map-1", Pool, 5, cb)).Single().Highscore.Id);
        Assert.Equal(ev, Ok<List<GhostCarData>>(cb => GhostApi.GetEventGhosts(EventPool, 5, cb)).Single().Highscore.Id);
    }

    [Fact]
    public void MapSendRefusesEachBadArgumentBeforePostingAndAGoodMapFillsItsSlotUntilCleared()
    {
        using BackendServer backend = LoggedIn();
        List<float> laps = new List<float> { 31.2f, 30.8f };
        VehicleData van = new VehicleData { Code = "CAR1" };
        void Send(int slot = 0, string blocks = "1,2", string rotations = "0,1", string types = "0,0", string decorations = "0,0",
            float total = 62f, bool noLaps = false, bool noCar = false, string ghost = "ghost-data")
        {
            MapDataApi.Send(slot, 10, blocks, rotations, types, decorations, total, noLaps ? new List<float>() : laps, noCar ? null : van, ghost, r => { });
        }
        (string, Action)[] bad =
        {
            ("Save slot not given!", () => Send(-1)), ("blocks is empty!", () => Send(blocks: "")),
            ("rotations is empty!", () => Send(rotations: null)), ("types is empty!", () => Send(types: "")),
            ("decorations is empty!", () => Send(decorations: "")), ("total is 0f!", () => Send(total: 0f)),
            ("lapTimes is null or empty!", () => Send(noLaps: true)), ("vehicle is null!", () => Send(noCar: true)),
            ("GhostData not in correct format!", () => Send(ghost: "abcd"))
        };
        foreach ((string message, Action send) in bad)
        {
            Assert.Throws<ArgumentNullException>(send);
            Assert.Equal(("Fatal error!", message), (PopupManager.instance.CurrentNotification.Header, PopupManager.instance.CurrentNotification.Text));
            PopupManager.instance.ClosePopup();
        }
        MapData map = Ok<MapData>(cb => MapDataApi.Send(0, 10, "1,2", "0,1", "0,0", "0,0", 62f, laps, van, "ghost-data", cb));
        Assert.Equal(1, Sent("POST map"));

        BaseHighscore run = Ok<TourScoreResult>(cb => HighscoreApi.GetTourScore(map.Id, 10, SortBy.Total, FilterBy.Global, cb)).PlayerScore.Highscore;
        Assert.Equal((30.8f, 30.8f, 62f), (run.BestLap, map.TargetTime, (float)Math.Round(run.Total, 3)));
        Assert.Equal("1,2", Ok<MapData>(cb => MapDataApi.Get(map.Id, cb)).BlockCharacters);
        CompactMapData compact = Ok<CompactMapData>(cb => MapDataApi.GetCompactData(map.Id, cb));
        Assert.Equal(map.Name, compact.Name);
        Assert.InRange(compact.LockTime.Value.TotalDays, 6.9, 7);
        Assert.Equal(map.Name, Ok<MyTrack>(cb => PlayerApi.GetMyTrack(CurrentPlayer.Id, 0, cb)).MapData.Name);
        Assert.Equal("ghost-data", Ok<GhostCarData>(cb => GhostApi.GetTargetGhostData(map.Id, cb)).Data);

        Assert.Equal(map.Id, Ok<MapData>(cb => MapDataApi.Clear(0, cb)).Id);
        Assert.Null(Ok<MyTrack>(cb => PlayerApi.GetMyTrack(CurrentPlayer.Id, 0, cb)));
        Assert.Null(Ok<MapData>(cb => MapDataApi.Clear(0, cb)));
    }

    [Fact]
    public void TourMapsAreDrawnWithTheirExclusionsThenPostedAndLeft()
    {
        using BackendServer backend = LoggedIn();
        string me = CurrentPlayer.Id;
        MapData cleared = null;
        As(Other(backend), () =>
        {
            cleared = Publish();
            Ok<MapData>(cb => MapDataApi.Clear(0, cb));
        });
        Func<Action<Action<Result<List<TourMapPreview>>>>, string[]> Ids = call => Ok(call).Select(t => t.MapData.Id).OrderBy(id => id).ToArray();
        Assert.Single(Ids(cb => TourApi.GetRandom(cb)));
        Assert.Equal(3, Ids(cb => TourApi.GetRandom(3, cb)).Length);
        Assert.Equal(5, Ids(cb => TourApi.GetRandom(9, false, false, cb)).Length);
        Tour("map-1", 31f);
        Assert.Equal(new[] { "map-2", "map-3", "map-4" }, Ids(cb => TourApi.GetRandom(9, cb)));
        Assert.Equal(new[] { cleared.Id, "map-2", "map-3", "map-4" }.OrderBy(id => id), Ids(cb => TourApi.GetRandom(9, true, false, cb)));

        List<TourMapPreview> maps = Ok<List<TourMapPreview>>(cb => TourApi.GetMaps(new[] { "map-2", "map-1" }, cb));
        Assert.Equal(new[] { "map-2", "map-1" }, maps.Select(m => m.MapData.Id));
        Assert.Equal(new RewardTier?[] { null, RewardTier.First }, maps.Select(m => m.PlayerTier));
        Assert.Equal(new[] { false, true }, maps.Select(m => m.IsCompleted));

        Assert.NotEmpty(Ok<string>(cb => TourApi.PostTourScores(new[] { "map-1", "map-2" }, cb)));
        Assert.Equal(me, (string)backend.Server.Store.Tours.Single()["PlayerId"]);
        backend.Server.Store.Players[me]["LeaguePoints"] = 12;
        Assert.Equal(new[] { "map-2" }, Ok<List<string>>(cb => TourApi.LeaveTour(new[] { "map-1", "map-2" }, cb)));
        Until(() => CurrentPlayer.LeaguePoints == 7);
    }

    [Fact]
    public void ScoresAreKeptPerBoardAndAnsweredByTheAskedSortFilterOffsetAndFriends()
    {
        using BackendServer backend = LoggedIn();
        string me = CurrentPlayer.Id, other = Other(backend);
        PostScoreResult mine = Ok<PostScoreResult>(cb => HighscoreApi.SendMyTrackScore("map-2", new List<float> { 31f, 30f }, null, cb));
        Assert.Equal((true, true, 1, 61f), (mine.BestLapImproved, mine.TotalImproved, mine.PlayerScore.Position, mine.Scores.Single().Highscore.Total));
        mine = Ok<PostScoreResult>(cb => HighscoreApi.SendMyTrackScore("map-2", new List<float> { 35f, 29f }, null, cb));
        Assert.Equal((true, false, 29f, 61f), (mine.BestLapImproved, mine.TotalImproved, mine.PlayerScore.Highscore.BestLap, mine.PlayerScore.Highscore.Total));

        Assert.Equal(RewardTier.First, Tour("map-1", 30f, 36f).RewardTier);
        As(other, () => Assert.Equal(RewardTier.Second, Tour("map-1", 32f, 32f).RewardTier));
        Func<SortBy, FilterBy, int?, string[], string[]> Board = (sort, filter, offset, friends) =>
            Ok<TourScoreResult>(cb => HighscoreApi.GetTourScore("map-1", 10, sort, filter, cb, offset, friends)).Scores.Select(s => s.Highscore.Player.Id).ToArray();
        Assert.Equal(new[] { other, me }, Board(SortBy.Total, FilterBy.Global, null, null));
        Assert.Equal(new[] { me, other }, Board(SortBy.BestLap, FilterBy.Global, null, null));
        Assert.Equal(new[] { me }, Board(SortBy.Total, FilterBy.Global, 1, null));
        Assert.Equal(new[] { other, me }, Board(SortBy.Total, FilterBy.Global, null, new[] { other }));
        Assert.Equal(new[] { me }, Board(SortBy.Total, FilterBy.Global, null, new string[0]));
        TourScoreResult board = Ok<TourScoreResult>(cb => HighscoreApi.GetTourScore("map-1", 1, SortBy.Total, FilterBy.Global, cb));
        Assert.Equal((2, RewardTier.First, other), (board.PlayerScore.Position, board.RewardTier.Value, board.Scores.Single().Highscore.Player.Id));
        backend.Server.Store.Players[other]["LeaguePoints"] = 300;
        Assert.Equal(new[] { me }, Board(SortBy.Total, FilterBy.League, null, null));

        Assert.Throws<NullReferenceException>(() => HighscoreApi.GetTourScore("", 10, SortBy.Total, FilterBy.Global, r => { }));
        Assert.Throws<NullReferenceException>(() => HighscoreApi.GetCupScore(null, 10, SortBy.Total, "cup-1", Pool, r => { }));
        Assert.Throws<NullReferenceException>(() => HighscoreApi.GetEventScore("", EventPool, 10, SortBy.Total, r => { }));

        PostCupScoreResult cup = Cup("map-1", 33f);
        Assert.Equal((me, 10), (cup.ScoreboardItems.Single().Player.Id, cup.ScoreboardItems.Single().Score));
        Assert.Equal(33f, Ok<CupScoreResult>(cb => HighscoreApi.GetCupScore("map-1", 20, SortBy.Total, "cup-1", Pool, cb)).Scores.Single().Highscore.Total);
        PostEventScoreResult ev = Event(40f);
        Assert.Equal((1, ev.HighscoreId), (ev.PlayerPosition, ev.MiniScoreboard.Single().Highscore.Id));
        Assert.Equal(40f, Ok<ScoreResult>(cb => HighscoreApi.GetEventScore("event-1", EventPool, 10, SortBy.Total, cb)).Scores.Single().Highscore.BestLap);
    }

    [Fact]
    public void VoteIsCountedOnceHasRatedFollowsItAndAnOwnMapIsRefused()
    {
        using BackendServer backend = LoggedIn();
        string me = CurrentPlayer.Id;
        Assert.False(Ok<bool>(cb => RatingApi.HasRated(me, "map-1", cb)));
        Assert.Equal(1, Ok<int>(cb => RatingApi.Vote("map-1", cb)));
        Assert.True(Ok<bool>(cb => RatingApi.HasRated(me, "map-1", cb)));
        Assert.Equal(1, Ok<int>(cb => RatingApi.Vote("map-1", cb)));
        string own = Publish().Id;
        Assert.False(Call<int>(cb => RatingApi.Vote(own, cb)).Success);
        Assert.False(Ok<bool>(cb => RatingApi.HasRated(me, own, cb)));
    }

    [Fact]
    public void LeagueStatisticsAndRankRankThePlayersLeagueByLeaguePoints()
    {
        using BackendServer backend = LoggedIn();
        string me = CurrentPlayer.Id, near = Other(backend, "near"), far = Other(backend, "far");
        backend.Server.Store.Players[near]["LeaguePoints"] = 40;
        backend.Server.Store.Players[far]["LeaguePoints"] = 300;
        LeagueStatistics stats = Ok<LeagueStatistics>(cb => LeagueApi.GetLeagueStatistics(me, cb));
        Assert.Equal(new[] { near, me }, stats.LeagueScores.Select(s => s.Player.Id));
        Assert.Equal(2, stats.PlayerScore.Position);
        Assert.Equal(2, Ok<int>(cb => LeagueApi.GetPlayerRank(cb)));
        Assert.Equal(new[] { far }, Ok<LeagueStatistics>(cb => LeagueApi.GetLeagueStatistics(far, cb)).LeagueScores.Select(s => s.Player.Id));
    }

    [Fact]
    public void CupIsJoinedAndItsPositionsAndStandingsFollowTheCupRuns()
    {
        using BackendServer backend = LoggedIn();
        string me = CurrentPlayer.Id, other = Other(backend);
        CupPreview cup = Ok<CupPreview>(cb => CupApi.Get(cb));
        Assert.Equal(("Spring Cup", false, 3, false), (cup.Name, cup.Participated, cup.MapPreviews.Count, cup.Expired));
        Assert.Equal(Pool, Ok<string>(cb => CupApi.Join("cup-1", cb)));
        Assert.False(Call<string>(cb => CupApi.Join("cup-9", cb)).Success);
        Cup("map-1", 33f);
        Cup("map-2", 35f);
        As(other, () => Cup("map-1", 30f));

        Assert.Equal(new int?[] { 2, 1, null }, Ok<List<int?>>(cb => CupApi.GetCupPositions(me, Pool, cb)));
        Assert.Equal(new[] { (me, 19), (other, 10) }, Ok<List<CupStandingItem>>(cb => CupApi.GetScoreboards(Pool, cb)).Select(s => (s.Player.Id, s.Score)));
        cup = Ok<CupPreview>(cb => CupApi.Get(cb));
        Assert.True(cup.Participated);
        Assert.Equal(new[] { true, true, false }, cup.MapPreviews.Select(m => m.IsCompleted));
    }

    [Fact]
    public void EventIsJoinedItsStatisticsCountTheRunsAndFinishGivesThePlace()
    {
        using BackendServer backend = LoggedIn();
        EventPreview ev = Ok<EventPreview>(cb => EventApi.Get(cb));
        Assert.Equal(("event-1", null, false, "RALLY1"), (ev.EventId, ev.EventPoolId, ev.Participated, ev.VehicleData.Code));
        Assert.Equal(EventPool, Ok<string>(cb => EventApi.Join("event-1", cb)));
        Assert.Equal(0, Ok<int>(cb => EventApi.Finish("map-4", cb)));
        As(Other(backend), () =>
        {
            Ok<string>(cb => EventApi.Join("event-1", cb));
            Event(38f);
        });
        Event(40f);

        ev = Ok<EventPreview>(cb => EventApi.Get(cb));
        Assert.Equal((EventPool, true, true), (ev.EventPoolId, ev.Participated, ev.MapPreview.IsCompleted));
        EventStatistics stats = Ok<EventStatistics>(cb => EventApi.GetStatistics(EventPool, cb));
        Assert.Equal(new[] { 38f, 40f }, stats.TopScores.Select(s => s.Total));
        Assert.Equal(2, stats.Participants);
        Assert.Equal(2, Ok<int>(cb => EventApi.Finish("map-4", cb)));
    }

    [Fact]
    public void BackupIsRestoredWithItsTicketAndAnUnknownTicketFails()
    {
        using BackendServer backend = LoggedIn();
        PlayerGameData backup = Ok<PlayerGameData>(cb => DataApi.Backup("device", "{\"Coins\":5}", "3", cb));
        Assert.InRange(backup.TimeLeft.TotalMinutes, 59, 60);
        PlayerGameData restored = Ok<PlayerGameData>(cb => DataApi.Restore(backup.TicketId, cb));
        Assert.Equal(("{\"Coins\":5}", "3", "1.0.0"), (restored.DataString, restored.SerializationVersion, restored.DeviceInfo.ClientVersion));
        Assert.False(Call<PlayerGameData>(cb => DataApi.Restore("NOTICKET", cb)).Success);
    }

    [Fact]
    public void MailboxRewardsAreClaimedOnceAndCreditThePlayer()
    {
        using BackendServer backend = LoggedIn();
        new GameObject("Sound").AddComponent<SoundManager>();
        Mailbox mailbox = Ok<Mailbox>(cb => MailboxApi.GetMessages(cb));
        Assert.Empty(mailbox.EventResults.Concat<object>(mailbox.CupResults).Concat(mailbox.MyTracksRewards).Concat(mailbox.ServerMessages));
        Ok<string>(cb => EventApi.Join("event-1", cb));
        Event(40f);
        Assert.Equal(1, Ok<int>(cb => EventApi.Finish("map-4", cb)));
        EventResultData result = Ok<Mailbox>(cb => MailboxApi.GetMessages(cb)).EventResults.Single();
        Assert.Equal((1, 40f, 25, 250), (result.Position, result.Time, result.RewardData.LeaguePoints, result.RewardData.Experience));
        string rewardId = result.RewardData.RewardId;
        Assert.Equal(rewardId, Ok<string>(cb => MailboxApi.TryClaimReward(rewardId, cb)));
        Until(() => CurrentPlayer.LeaguePoints == 25);
        Assert.False(Call<string>(cb => MailboxApi.TryClaimReward(rewardId, cb)).Success);
        Assert.Empty(Ok<Mailbox>(cb => MailboxApi.GetMessages(cb)).EventResults);

        MapData map = Publish();
        As(Other(backend), () => Ok<int>(cb => RatingApi.Vote(map.Id, cb)));
        Assert.Equal((map.Id, 10), Ok<Mailbox>(cb => MailboxApi.GetMessages(cb)).MyTracksRewards.Select(r => (r.RewardId, r.Coins)).Single());
        Assert.Equal(10, Ok<RewardData>(cb => MailboxApi.ClaimMyTrackReward(map.Id, cb)).Coins);
        Until(() => CurrentPlayer.Coins == 500 + 400 + 10); // level 2's coins with the vote's
        Assert.Empty(Ok<Mailbox>(cb => MailboxApi.GetMessages(cb)).MyTracksRewards);
    }

    [Fact]
    public void TeamIsCreatedFoundJoinedRankedAndLeft()
    {
        using BackendServer backend = LoggedIn();
        string me = CurrentPlayer.Id, other = Other(backend);
        TeamData team = Ok<TeamData>(cb => TeamApi.Create("Drifters", "We drift", "DE", "TEAM3", TeamVisibility.Public, cb));
        Assert.Equal((me, TeamRole.Leader, 20), (team.TeamMembers.Single().Player.Id, team.TeamMembers.Single().TeamRole, team.MaxMembers));
        Assert.Equal("We drift", Ok<TeamData>(cb => TeamApi.Get(team.Id, cb)).Description);
        Assert.Equal(team.Id, Ok<List<TeamCompactData>>(cb => TeamApi.Search("drift", cb)).Single().Id);
        Assert.False(Call<TeamData>(cb => TeamApi.Create("Others", "", "DE", "TEAM1", TeamVisibility.Public, cb)).Success);

        backend.Server.Store.Players[other]["LeaguePoints"] = 40;
        As(other, () => Assert.Equal(2, Ok<TeamData>(cb => TeamApi.Join(team.Id, cb)).TeamMembers.Count));
        Assert.Equal(40, Ok<List<TeamCompactData>>(cb => TeamApi.GetRankings(cb)).Single().Score);
        TeamMember left = Ok<TeamData>(cb => TeamApi.Leave(team.Id, cb)).TeamMembers.Single();
        Assert.Equal((other, TeamRole.Leader), (left.Player.Id, left.TeamRole));
        Assert.Null(Ok<Player>(cb => PlayerApi.GetPlayer(me, cb)).TeamData);
    }

    [Fact]
    public void SendErrorReachesTheServerAndResetStatsPutsTheStatsBack()
    {
        using BackendServer backend = LoggedIn();
        UtilApi.SendError("boom", "at start");
        Until(() => backend.Server.Store.Errors.Count == 1);
        Assert.Equal(("boom", "at start"), ((string)backend.Server.Store.Errors[0]["FirstItem"], (string)backend.Server.Store.Errors[0]["SecondItem"]));

        backend.Server.Store.Players[CurrentPlayer.Id]["Coins"] = 900;
        UtilApi.ResetStats();
        Until(() => (int)backend.Server.Store.Players[CurrentPlayer.Id]["Coins"] == 500);
    }
}
