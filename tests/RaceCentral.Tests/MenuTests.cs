using System.Collections.Generic;
using System.Linq;
using Bellaria.Azure;
using Bellaria.Facebook;
using Bellaria.Localization;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using RaceCentral;
using RaceCentral.Azure.Models;
using RaceCentral.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu's top bar, settings, language, track slot tabs, popup, team rows and reward card, and
/// the AI side tracker, as the game drives them.
/// </summary>
public class MenuTests
{
    internal static T Make<T>(string name, bool active = true, Component parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        return go.AddComponent<T>();
    }

    static RectTransform Rect(float width)
    {
        RectTransform rect = (RectTransform)new GameObject("Rect", typeof(RectTransform)).transform;
        rect.sizeDelta = new Vector2(width, 20);
        return rect;
    }

    static void Push(BackendServer backend, string key, JToken value)
    {
        JObject stored = backend.Server.Store.Players[RaceCentralClient.CurrentPlayer.Id];
        stored[key] = value;
        backend.Server.Hub.Send((string)stored["Id"], "PlayerUpdated", stored);
    }

    [Fact]
    public void TopBarShowsThePlayerAfterLoginAndTheEffectsOfStatsAndServerUpdates()
    {
        using (BackendServer backend = new BackendServer())
        {
            Make<SoundManager>("Sound");
            AvatarManager avatars = Make<AvatarManager>("Avatars");
            // Built after the login, whose PlayerProgression.Init subscribes to the player
            // updates: a bar subscribed before it would read the totals before they change.
            backend.Login();
            TopBarUI bar = Make<TopBarUI>("TopBar", false);
            bar.PlayerAvatar = Make<Image>("Avatar");
            bar.LeagueIcon = Make<Image>("League");
            bar.LevelBar = Rect(200);
            bar.BarFill = Rect(0);
            bar.CoinsText = Make<Text>("Coins");
            bar.TicketsText = Make<Text>("Tickets");
            bar.LvlText = Make<Text>("Lvl");
            bar.CoinsEffectText = Make<Text>("CoinsFx", false);
            bar.TicketsEffectText = Make<Text>("TicketsFx", false);
            bar.LPEffectsText = Make<Text>("LPFx", false);
            bar.CurrencyReceivedFont = new Font();
            bar.CurrencyLostFont = new Font();
            bar.gameObject.SetActive(true);
            PlayerLoop.RunFrame(0.02f);

            Assert.Equal(new[] { "500", "10", "LVL. 0" }, new[] { bar.CoinsText.text, bar.TicketsText.text, bar.LvlText.text });
            Assert.Equal(0, bar.BarFill.sizeDelta.x);
            Assert.Same(avatars.GetLeagueIcon(0), bar.LeagueIcon.sprite);
            Assert.Same(avatars.CurrentAvatar, bar.PlayerAvatar.sprite);

            PlayerProgression.UpdateStats(new StatsTransaction(-150, -2, 50, -3));
            Assert.Equal(new[] { "-150", "-2", "-3" }, new[] { bar.CoinsEffectText.text, bar.TicketsEffectText.text, bar.LPEffectsText.text });
            Assert.Same(bar.CurrencyLostFont, bar.CoinsEffectText.font);
            Assert.Equal("350", bar.CoinsText.text);
            Assert.Equal(100, bar.BarFill.sizeDelta.x, 3);
            Assert.True(BackendServer.RunFramesUntil(() => PlayerProgression.DeliveryCache.Count == 0));

            Push(backend, "Coins", 900);
            Assert.True(BackendServer.RunFramesUntil(() => bar.CoinsText.text == "900"));
            Assert.Equal("+550", bar.CoinsEffectText.text);
            Assert.Same(bar.CurrencyReceivedFont, bar.CoinsEffectText.font);

            bar.gameObject.SetActive(false);
            Push(backend, "Coins", 1000);
            Assert.True(BackendServer.RunFramesUntil(() => PlayerProgression.Coins == 1000));
            Assert.Equal("900", bar.CoinsText.text);
            bar.gameObject.SetActive(true);
            Assert.Equal("1000", bar.CoinsText.text);
            Assert.False(bar.CoinsEffectText.gameObject.activeSelf);
        }
    }

    [Fact]
    public void SettingsTogglesSoundFollowsThePlayerAndFacebookOpensDialogsAndSendsDebugStats()
    {
        using (BackendServer backend = new BackendServer())
        {
            FB.SetUser(null);
            Make<SoundManager>("Sound");
            Make<AvatarManager>("Avatars");
            UIDialogManager dialogs = Make<UIDialogManager>("Dialogs");
            dialogs.Dialogs = new BaseDialog[] { Make<CreditsDialog>("Credits", false), Make<NameChangeDialog>("NameChange", false) };
            backend.Login();

            SettingsTab tab = Make<SettingsTab>("Settings", false);
            tab.MusicButton = Make<Image>("Music");
            tab.SoundButton = Make<Image>("Sound");
            tab.ChangeNicknameButton = Make<Button>("ChangeNickname");
            tab.CreditsButton = Make<Button>("Credits");
            tab.NickNameText = Make<Text>("Nickname");
            tab.TextVersionNumber = Make<Text>("Version");
            tab.SoundON = new Sprite();
            tab.SoundOFF = new Sprite();
            tab.MusicON = new Sprite();
            tab.MusicOFF = new Sprite();
            tab.gameObject.SetActive(true);
            Assert.Equal(RaceCentralClient.CurrentPlayer.Nickname, tab.NickNameText.text);
            Assert.Equal(MobileApp.VersionString, tab.TextVersionNumber.text);
            Assert.Same(tab.SoundON, tab.SoundButton.sprite);

            tab.ToggleSound();
            tab.ToggleMusic();
            Assert.False(SoundManager.SFXEnabled || SoundManager.MusicEnabled);
            Assert.Same(tab.SoundOFF, tab.SoundButton.sprite);
            Assert.Same(tab.MusicOFF, tab.MusicButton.sprite);
            Assert.Equal("FALSE", PlayerPrefs.GetString(Constants.SFX_ENABLED));
            Assert.Equal("FALSE", PlayerPrefs.GetString(Constants.MUSIC_ENABLED));

            tab.CreditsButton.onClick.Invoke();
            tab.ChangeNicknameButton.onClick.Invoke();
            Assert.True(dialogs.GetDialog<CreditsDialog>().gameObject.activeSelf);
            Assert.True(dialogs.GetDialog<NameChangeDialog>().gameObject.activeSelf);

            Push(backend, "Nickname", "Neo");
            Assert.True(BackendServer.RunFramesUntil(() => tab.NickNameText.text == "Neo"));

            FB.SetUser(new FacebookAccount() { Id = "fb-1" }, true);
            tab.gameObject.SetActive(false);
            tab.gameObject.SetActive(true);
            Assert.False(tab.ChangeNicknameButton.gameObject.activeSelf);
            FacebookUtil.Logout();
            FB.SetUser(null);
            Assert.True(tab.ChangeNicknameButton.gameObject.activeSelf);
            Assert.True(BackendServer.RunFramesUntil(() => tab.NickNameText.text != "Neo"));

            tab.OnExpButtonClicked();
            tab.OnLPButtonClicked();
            Assert.True(BackendServer.RunFramesUntil(() => PlayerProgression.Experience == 1000 && PlayerProgression.LeaguePoints == 100));
            Assert.Equal(2, backend.Server.Store.StatsChanges.Count(c => (string)c["ChangeType"] == "Debug"));
        }
    }

    [Fact]
    public void LanguageSelectorStepsWithWrapAroundShowsTheFlagAndSwitchesTheTexts()
    {
        PlayerLoop.Reset();
        BellariaLanguageManager.ChangeLanguage("en");
        LanguageSelector selector = Make<LanguageSelector>("Language", false);
        selector.PreviousButton = Make<Button>("Previous");
        selector.NextButton = Make<Button>("Next");
        selector.CurrentFlag = Make<Image>("Flag");
        selector.FlagSprites = new[] { new Sprite(), new Sprite() };
        selector.LanguageStrings = new[] { "en", "de" };
        selector.gameObject.SetActive(true);
        PlayerLoop.RunFrame(0.02f);
        Assert.Same(selector.FlagSprites[0], selector.CurrentFlag.sprite);

        selector.NextButton.onClick.Invoke();
        Assert.Equal("de", BellariaLanguageManager.CurrentLanguage);
        Assert.Same(selector.FlagSprites[1], selector.CurrentFlag.sprite);
        Assert.Equal("Das Event ist beendet.", BellariaLanguageManager.GetText("Common.EventEnded"));
        selector.NextButton.onClick.Invoke();
        Assert.Equal("The event has ended.", BellariaLanguageManager.GetText("Common.EventEnded"));
        Assert.Same(selector.FlagSprites[0], selector.CurrentFlag.sprite);
        selector.PreviousButton.onClick.Invoke();
        Assert.Equal("de", BellariaLanguageManager.CurrentLanguage);
        BellariaLanguageManager.ChangeLanguage("en");
    }

    static SlotContainer Slots()
    {
        SlotContainer container = Make<SlotContainer>("Slots", false);
        PublicTrackSlot[] slots = new PublicTrackSlot[3];
        for (int i = 0; i < 3; i++)
        {
            slots[i] = Make<PublicTrackSlot>("Slot" + i, true, container);
            slots[i].TrackNameText = Make<Text>("Name", true, slots[i]);
            slots[i].VotesText = Make<Text>("Votes", true, slots[i]);
            slots[i].EmptySlot = Make<Image>("Empty", false, slots[i]).gameObject;
        }
        container.FirstSlot = slots[0];
        container.SecondSlot = slots[1];
        container.ThirdSlot = slots[2];
        return container;
    }

    static string Publish(int slot)
    {
        MapData map = null;
        RaceCentralClient.MapDataApi.Send(slot, 10, "1,2", "0,1", "0,0", "0,0", 61f, new List<float> { 30f, 31f },
            new VehicleData() { Code = "CAR1" }, "ghost-data", result => map = result.Data);
        Assert.True(BackendServer.RunFramesUntil(() => map != null));
        return map.Name;
    }

    static string[] Names(SlotContainer slots)
    {
        return new[] { slots.FirstSlot, slots.SecondSlot, slots.ThirdSlot }.Select(x => x.TrackNameText.text).ToArray();
    }

    [Fact]
    public void TrackTabsFillTheSlotsFromTheBackendTheMenuTabOnlyFromTheEditorLevel()
    {
        using (BackendServer backend = new BackendServer())
        {
            BellariaLanguageManager.ChangeLanguage("en");
            Make<SoundManager>("Sound");
            backend.Login();
            string id = RaceCentralClient.CurrentPlayer.Id;
            string[] names = { Publish(0), Publish(1), "" };
            int ready = 0;
            PublicTrackSlot.MyTrackReadyEventHandler onReady = (slot, track) => ready++;
            PublicTrackSlot.OnMyTrackReady += onReady;

            MyTracksTab mine = Make<MyTracksTab>("MyTracks");
            mine.SlotContainer = Slots();
            mine.Initialize(id);
            Assert.True(mine.SlotContainer.gameObject.activeSelf);
            Assert.True(BackendServer.RunFramesUntil(() => ready == 3));
            Assert.Equal(names, Names(mine.SlotContainer));
            Assert.False(mine.SlotContainer.SecondSlot.EmptySlot.activeSelf);
            Assert.True(mine.SlotContainer.ThirdSlot.EmptySlot.activeSelf);

            MenuTracksTab menu = Make<MenuTracksTab>("MenuTracks", false);
            menu.LockMask = new GameObject("Lock");
            Text lockText = Make<Text>("LockText");
            lockText.transform.SetParent(menu.LockMask.transform);
            lockText.gameObject.AddComponent<TranslatableItem>().Key = "UI.UnlockLevel";
            menu.SlotContainer = Slots();
            menu.gameObject.SetActive(true);
            Assert.True(menu.LockMask.activeSelf);
            Assert.Equal("Unlocks at level 1", lockText.text);
            menu.Initialize(id);
            Assert.Null(menu.CurrentUserId);
            Assert.False(menu.SlotContainer.gameObject.activeSelf);

            RaceCentralClient.StatsApi.CheatStats(0, 0, 100, 0);
            Assert.True(BackendServer.RunFramesUntil(() => !menu.LockMask.activeSelf));
            menu.Initialize(id);
            Assert.Equal(id, menu.CurrentUserId);
            Assert.True(BackendServer.RunFramesUntil(() => ready == 6));
            Assert.Equal(names, Names(menu.SlotContainer));
            PublicTrackSlot.OnMyTrackReady -= onReady;
        }
    }

    [Fact]
    public void FriendScoresTabShowsTheFacebookButtonOnlyWhileNotConnected()
    {
        PlayerLoop.Reset();
        FacebookUtil.Initialize();
        PlayerLoop.RunFrame(0.02f);
        FriendScoresTab tab = Make<FriendScoresTab>("Friends", false);
        tab.FacebookConnectButton = new GameObject("Connect");

        FB.SetUser(new FacebookAccount() { Id = "fb-1" }, true);
        tab.gameObject.SetActive(true);
        Assert.False(tab.FacebookConnectButton.activeSelf);
        FB.SetUser(null);
        tab.gameObject.SetActive(false);
        tab.gameObject.SetActive(true);
        Assert.True(tab.FacebookConnectButton.activeSelf);
    }

    [Fact]
    public void PopupKeepsCupTextsOverwritesOthersOnlyWithValuesAndSetsItsHeight()
    {
        PlayerLoop.Reset();
        Popup popup = Make<Popup>("Popup");
        RectTransform rect = popup.gameObject.AddComponent<RectTransform>();
        rect.sizeDelta = new Vector2(300, 50);
        popup.ActiveIcon = Make<Image>("Icon");
        popup.TextField = Make<Text>("Text");
        popup.HeaderText = Make<Text>("Header");
        popup.TextField.text = "old text";
        popup.HeaderText.text = "old header";
        Sprite icon = new Sprite();

        popup.Type = Enums.Popup.CupPreview;
        popup.SetInformation("Cup", "Race now", icon);
        popup.Type = Enums.Popup.CupResult;
        popup.SetInformation("Result", "You won", null);
        Assert.Equal(new[] { "old header", "old text" }, new[] { popup.HeaderText.text, popup.TextField.text });
        Assert.Same(icon, popup.ActiveIcon.sprite);

        // Any other type (the enum names only the two cup popups) takes the values given.
        popup.Type = (Enums.Popup)2;
        popup.SetInformation(null, "new text", null);
        Assert.Equal(new[] { "old header", "new text" }, new[] { popup.HeaderText.text, popup.TextField.text });
        popup.SetInformation("new header", null, null);
        Assert.Equal(new[] { "new header", "new text" }, new[] { popup.HeaderText.text, popup.TextField.text });

        popup.SetPopUpSize(Enums.Size.Large);
        Assert.Equal(new Vector2(300, 200), rect.sizeDelta);
        popup.SetPopUpSize(Enums.Size.Medium);
        Assert.Equal(120, rect.sizeDelta.y);
        popup.SetPopUpSize(Enums.Size.Small);
        Assert.Equal(80, rect.sizeDelta.y);
    }

    [Fact]
    public void TeamRowsFillAndOpenTheTeamDialogWhoseMemberRowOpensThePlayerCard()
    {
        using (BackendServer backend = new BackendServer())
        {
            backend.Login();
            AvatarManager avatars = Make<AvatarManager>("Avatars");
            Player me = RaceCentralClient.CurrentPlayer;
            TeamData team = null;
            RaceCentralClient.TeamApi.Create("Drifters", "We drift", "DE", "TEAM3", TeamVisibility.Public, result => team = result.Data);
            Assert.True(BackendServer.RunFramesUntil(() => team != null));

            TeamMemberItem prefab = Make<TeamMemberItem>("MemberRow");
            prefab.PositionText = Make<Text>("Position", true, prefab);
            prefab.NameText = Make<Text>("Name", true, prefab);
            prefab.LeaguePointsText = Make<Text>("LP", true, prefab);
            prefab.AvatarImage = Make<Image>("Avatar", true, prefab);
            prefab.LeagueIcon = Make<Image>("League", true, prefab);
            Resources.Register("MemberRow", prefab.gameObject);
            TeamDialog dialog = Make<TeamDialog>("Team", false);
            dialog.NameText = Make<Text>("Name");
            dialog.ScoreText = Make<Text>("Score");
            dialog.MemberList = Make<List>("Members");
            dialog.MemberPrefab = prefab;
            PlayerCardDialog card = Make<PlayerCardDialog>("PlayerCard", false);
            card.NicknameText = Make<Text>("Nick");
            card.LevelText = card.LeaguePointsText = Make<Text>("Texts");
            card.LeagueTab = Make<PlayerCardLeagueTab>("LeagueTab");
            LeagueCardUI league = card.LeagueTab._leagueCardUI = Make<LeagueCardUI>("League");
            league.LeagueScoreList = Make<List>("List");
            league.ScoreItemPrefab = Make<LeaderboardItem>("ScoreRow");
            league.ScoreItemPrefab.PositionText = league.ScoreItemPrefab.NameText = league.ScoreItemPrefab.LeaguePointsText = Make<Text>("Text", true, league.ScoreItemPrefab);
            Make<UIDialogManager>("Dialogs").Dialogs = new BaseDialog[] { dialog, card };

            TeamDataItem row = Make<TeamDataItem>("TeamRow");
            row.TextPosition = Make<Text>("Position");
            row.TextName = Make<Text>("Name");
            row.TextScore = Make<Text>("Score");
            row.ImageTeamAvatar = Make<Image>("Avatar");
            row.Init(team, 4);
            Assert.Equal("4", row.TextPosition.text);
            row.Init(team);
            Assert.Equal(new[] { "", "Drifters", team.Score.ToString() }, new[] { row.TextPosition.text, row.TextName.text, row.TextScore.text });
            Assert.Same(avatars.GetTeamAvatar("TEAM3"), row.ImageTeamAvatar.sprite);

            row.btnOnOpenTeamDialogClick();
            Assert.True(dialog.gameObject.activeSelf);
            Assert.True(BackendServer.RunFramesUntil(() => dialog.MemberList.Items.Count == 1));
            Assert.Equal("Drifters", dialog.NameText.text);
            TeamMemberItem member = (TeamMemberItem)dialog.MemberList.Items[0];
            Assert.Equal(new[] { "1", me.Nickname, "0" }, new[] { member.PositionText.text, member.NameText.text, member.LeaguePointsText.text });
            Assert.Same(avatars.GetPlayerAvatar(me.AvatarCode, null, 80, null), member.AvatarImage.sprite);
            Assert.Same(avatars.GetLeagueIcon(0), member.LeagueIcon.sprite);

            member.btnOnOpenPlayerClicked();
            Assert.True(card.gameObject.activeSelf);
            Assert.True(BackendServer.RunFramesUntil(() => card.NicknameText.text == me.Nickname));
        }
    }

    [Fact]
    public void RewardCardShowsItsBackSideAfterTheDelayWithTheLevelUpCardSound()
    {
        PlayerLoop.Reset();
        Make<SoundManager>("Sound");
        RewardCardItem card = Make<RewardCardItem>("Card", false);
        card.CardBackSide = Make<Image>("Back", false, card).gameObject;

        card.FlipCard(0.5f);
        Assert.True(card.gameObject.activeSelf);
        PlayerLoop.RunFrames(20, 0.02f);
        Assert.False(card.CardBackSide.activeSelf);
        Assert.Null(SoundManager.instance.LastPlayed);
        PlayerLoop.RunFrames(6, 0.02f);
        Assert.True(card.CardBackSide.activeSelf);
        Assert.Equal("LevelUpCard", SoundManager.instance.LastPlayed);
    }

    [Fact]
    public void AiSideTrackerSetsCloseSandOnTheSandTagAndClearsItOnAnyOther()
    {
        PlayerLoop.Reset();
        AiSideTracker tracker = Make<AiSideTracker>("Side");
        Collider2D sand = Make<BoxCollider2D>("Sand");
        sand.tag = Enums.RoadTags[3];
        Collider2D asphalt = Make<BoxCollider2D>("Asphalt");
        asphalt.tag = Enums.RoadTags[0];

        tracker.gameObject.SendMessage("OnTriggerStay2D", sand);
        Assert.True(tracker.IsCloseSand());
        tracker.gameObject.SendMessage("OnTriggerStay2D", asphalt);
        Assert.False(tracker.IsCloseSand());
    }
}
