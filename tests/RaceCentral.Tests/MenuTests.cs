/*
 * Tests the menu's components (the top bar, settings, language selector, track tabs, friend scores
 * tab, team rows and dialogs) against an in-process BackendServer and a simulated player loop.
 * Each test builds components with Ui.Build, enables them with Ui.On, logs in where needed, and
 * then checks texts, sprites and active states after clicks, local stat changes and values the
 * backend pushes. Work that finishes asynchronously is awaited with BackendServer.Until rather
 * than a fixed number of frames. Tests without a backend call PlayerLoop.Reset first. Publish and
 * Names are shared helpers, and RaceTests also uses Publish.
 */
using System.Collections.Generic;
using System.Linq;
using Bellaria.Azure;
using Bellaria.Facebook;
using Bellaria.Localization;
using Facebook.Unity;
using RaceCentral;
using RaceCentral.Azure.Models;
using RaceCentral.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu's bars, tabs, popup, rows and reward card, and the AI side tracker.
/// </summary>
public class MenuTests
{
    [Fact]
    public void TopBarShowsThePlayerAfterLoginAndTheEffectsOfStatsAndServerUpdates()
    {
        using BackendServer backend = new BackendServer();
        Ui.Sound();
        AvatarManager avatars = new GameObject("Avatars").AddComponent<AvatarManager>();
        // Both fonts are set before the bar is enabled because the effect text switches between
        // them: a loss uses CurrencyLostFont and a gain uses CurrencyReceivedFont.
        TopBarUI bar = Ui.Build<TopBarUI>("TopBar", null, b => { b.CurrencyReceivedFont = new Font(); b.CurrencyLostFont = new Font(); });
        // This width is the fill scale. After 50 experience the fill is expected to be 100, which
        // is half of 200.
        bar.LevelBar.sizeDelta = new Vector2(200, 20);
        Ui.On(bar);
        PlayerLoop.RunFrame(0.02f);
        backend.Login();

        // These are the new player's starting values that the later numbers build on: 500 coins,
        // 10 tickets and level 0. For example, 500 - 150 = 350.
        Assert.Equal(new[] { "500", "10", "LVL. 0" }, new[] { bar.CoinsText.text, bar.TicketsText.text, bar.LvlText.text });
        Assert.Equal(0, bar.BarFill.sizeDelta.x);
        Assert.Same(avatars.GetLeagueIcon(0), bar.LeagueIcon.sprite);
        Assert.Same(avatars.CurrentAvatar, bar.PlayerAvatar.sprite);

        // The arguments are coins, tickets, experience and league points. The effect texts show
        // each signed change as given.
        PlayerProgression.UpdateStats(new StatsTransaction(-150, -2, 50, -3));
        Assert.Equal(new[] { "-150", "-2", "-3" }, new[] { bar.CoinsEffectText.text, bar.TicketsEffectText.text, bar.LPEffectsText.text });
        Assert.Same(bar.CurrencyLostFont, bar.CoinsEffectText.font);
        Assert.Equal("350", bar.CoinsText.text);
        Assert.Equal(100, bar.BarFill.sizeDelta.x, 3);
        // Waits until the backend has confirmed the transaction, which empties the delivery cache,
        // before pushing a server value.
        BackendServer.Until(() => PlayerProgression.DeliveryCache.Count == 0);

        // The bar shows 350 when 900 is pushed, so the effect text shows the difference, 900 - 350
        // = +550, in the received font.
        backend.Push("Coins", 900);
        BackendServer.Until(() => bar.CoinsText.text == "900");
        Assert.Equal("+550", bar.CoinsEffectText.text);
        Assert.Same(bar.CurrencyReceivedFont, bar.CoinsEffectText.font);

        // A push while the bar is inactive updates PlayerProgression.Coins but not the bar's text.
        // Re-enabling the bar shows the current 1000 at once, with no effect text for the change
        // it missed.
        bar.gameObject.SetActive(false);
        backend.Push("Coins", 1000);
        BackendServer.Until(() => PlayerProgression.Coins == 1000);
        Assert.Equal("900", bar.CoinsText.text);
        Ui.On(bar);
        Assert.Equal("1000", bar.CoinsText.text);
        Assert.False(bar.CoinsEffectText.gameObject.activeSelf);
    }

    [Fact]
    public void SettingsTogglesSoundFollowsThePlayerAndFacebookAndOpensDialogs()
    {
        using BackendServer backend = new BackendServer();
        // The test starts with no Facebook user, so the nickname-change button can be shown.
        FB.SetUser(null);
        Ui.Sound();
        new GameObject("Avatars").AddComponent<AvatarManager>();
        // Registers the two dialogs that the settings buttons open. GetDialog<T> finds them later.
        UIDialogManager dialogs = Ui.On(Ui.Build<UIDialogManager>("Dialogs", null, d => d.Dialogs = new BaseDialog[] { Ui.Build<CreditsDialog>("Credits"), Ui.Build<NameChangeDialog>("NameChange") }));
        backend.Login();

        SettingsTab tab = Ui.On(Ui.Build<SettingsTab>("Settings"));
        Assert.Equal(RaceCentralClient.CurrentPlayer.Nickname, tab.NickNameText.text);
        Assert.Equal(MobileApp.VersionString, tab.TextVersionNumber.text);
        Assert.Same(tab.SoundON, tab.SoundButton.sprite);

        // Each toggle flips its setting once. Both start on, so both end off, and each is saved as
        // the string "FALSE" under its constant key.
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

        backend.Push("Nickname", "Neo");
        BackendServer.Until(() => tab.NickNameText.text == "Neo");

        // The button's visibility is checked on enable, so the tab is disabled and re-enabled
        // after a Facebook user is set. With a user connected, the nickname-change button is
        // hidden.
        FB.SetUser(new FacebookAccount() { Id = "fb-1" }, true);
        tab.gameObject.SetActive(false);
        Ui.On(tab);
        Assert.False(tab.ChangeNicknameButton.gameObject.activeSelf);
        // After logout and clearing the user, the button shows again without re-enabling the tab,
        // and the nickname text moves away from the pushed "Neo".
        FacebookUtil.Logout();
        FB.SetUser(null);
        Assert.True(tab.ChangeNicknameButton.gameObject.activeSelf);
        BackendServer.Until(() => tab.NickNameText.text != "Neo");
    }

    [Fact]
    public void LanguageSelectorStepsWithWrapAroundShowsTheFlagAndSwitchesTheTexts()
    {
        PlayerLoop.Reset();
        // The test starts in English so that the selector's index 0 matches the first flag.
        BellariaLanguageManager.ChangeLanguage("en");
        LanguageSelector selector = Ui.On(Ui.Build<LanguageSelector>("Language", null, l =>
        {
            l.FlagSprites = Ui.Sprites(2);
            // FlagSprites and LanguageStrings are parallel: the flag at index i is shown for the
            // language at index i.
            l.LanguageStrings = new[] { "en", "de" };
        }));
        PlayerLoop.RunFrame(0.02f);
        Assert.Same(selector.FlagSprites[0], selector.CurrentFlag.sprite);

        // With two languages, Next from "en" goes to "de", Next again wraps to "en", and Previous
        // from "en" wraps back to "de".
        selector.NextButton.onClick.Invoke();
        Assert.Equal("de", BellariaLanguageManager.CurrentLanguage);
        Assert.Same(selector.FlagSprites[1], selector.CurrentFlag.sprite);
        Assert.Equal("Das Event ist beendet.", BellariaLanguageManager.GetText("Common.EventEnded"));
        selector.NextButton.onClick.Invoke();
        Assert.Equal("The event has ended.", BellariaLanguageManager.GetText("Common.EventEnded"));
        Assert.Same(selector.FlagSprites[0], selector.CurrentFlag.sprite);
        selector.PreviousButton.onClick.Invoke();
        Assert.Equal("de", BellariaLanguageManager.CurrentLanguage);
        // The language is static, so the test restores English for the tests that follow.
        BellariaLanguageManager.ChangeLanguage("en");
    }

    /// <summary>
    /// Gives the menu tab its own slot container, separate from the player card's.
    /// </summary>
    static SlotContainer Slots()
    {
        return Ui.Build<SlotContainer>("Slots");
    }

    /// <summary>
    /// Publishes a map built from the first single-player track into the current player's given
    /// slot, with lap times of 30 and 31. It waits for the backend's reply and returns the stored
    /// map's name.
    /// </summary>
    internal static string Publish(int slot)
    {
        MapData map = null;
        RaceCentralClient.MapDataApi.Send(slot, 10, SinglePlayerMaps.TRACKS[0], SinglePlayerMaps.TRACKSROTATION[0], SinglePlayerMaps.TRACKSBLOCKTYPE[0], "0,0", 61f, new List<float> { 30f, 31f },
            new VehicleData() { Code = "CAR1" }, "ghost-data", result => map = result.Data);
        BackendServer.Until(() => map != null);
        return map.Name;
    }

    /// <summary>
    /// Returns the slots' track-name texts in first, second, third order.
    /// </summary>
    static string[] Names(SlotContainer slots)
    {
        return new[] { slots.FirstSlot, slots.SecondSlot, slots.ThirdSlot }.Select(x => x.TrackNameText.text).ToArray();
    }

    [Fact]
    public void TrackTabsFillTheSlotsWhenShownTheMenuTabOnlyFromTheEditorLevel()
    {
        using BackendServer backend = new BackendServer();
        BellariaLanguageManager.ChangeLanguage("en");
        Ui.Sound();
        backend.Login();
        string id = RaceCentralClient.CurrentPlayer.Id;
        // Slots 0 and 1 get published tracks. Slot 2 stays empty, and its name text is expected to
        // be empty.
        string[] names = { Publish(0), Publish(1), "" };
        int ready = 0;
        // OnMyTrackReady fires once per slot, including the empty one, so the count reaches 3 per
        // container. The handler is static and is removed at the end.
        PublicTrackSlot.MyTrackReadyEventHandler onReady = (slot, track) => ready++;
        PublicTrackSlot.OnMyTrackReady += onReady;

        MyTracksTab mine = Ui.PlayerCard().TracksTab;
        // Opening the current player's own card shows its tracks tab's container, which loads all
        // three slots.
        UIDialogManager.instance.TogglePlayerCard(id);
        Assert.True(mine.SlotContainer.gameObject.activeSelf);
        BackendServer.Until(() => ready == 3);
        Assert.Equal(names, Names(mine.SlotContainer));
        Assert.False(mine.SlotContainer.SecondSlot.EmptySlot.activeSelf);
        Assert.True(mine.SlotContainer.ThirdSlot.EmptySlot.activeSelf);

        MenuTracksTab menu = Ui.Build<MenuTracksTab>("MenuTracks", null, t => t.SlotContainer = Slots());
        // The lock mask gets a Text and a translation key so that the localized lock message can
        // be checked.
        Text lockText = menu.LockMask.AddComponent<Text>();
        menu.LockMask.AddComponent<TranslatableItem>().Key = "UI.UnlockLevel";
        UIManager ui = Ui.Build<UIManager>("UI", null, u => u.MainMenuTabs = new[] { new GameObject("Career"), menu.gameObject });
        // At level 0 the tab opens locked: the lock message shows, no user is loaded and the slot
        // container stays hidden.
        ui.ToggleMainMenu(Enums.MenuTabTypes.Tracks);
        Assert.True(menu.LockMask.activeSelf);
        Assert.Equal("Unlocks at level 1", lockText.text);
        Assert.Null(menu.CurrentUserId);
        Assert.False(menu.SlotContainer.gameObject.activeSelf);

        // Adds 100 experience, which is enough to reach level 1. The lock mask hides once the
        // change arrives, and reopening the tab loads the current player's tracks. The count rises
        // from 3 to 6 because these are a second container's slots.
        RaceCentralClient.StatsApi.CheatStats(0, 0, 100, 0);
        BackendServer.Until(() => !menu.LockMask.activeSelf);
        ui.ToggleMainMenu(Enums.MenuTabTypes.Tracks);
        Assert.Equal(id, menu.CurrentUserId);
        BackendServer.Until(() => ready == 6);
        Assert.Equal(names, Names(menu.SlotContainer));
        PublicTrackSlot.OnMyTrackReady -= onReady;
    }

    [Fact]
    public void FriendScoresTabShowsTheFacebookButtonOnlyWhileNotConnected()
    {
        // The connect button's visibility is decided when the tab is enabled, so the tab is
        // disabled and re-enabled after each user change.
        PlayerLoop.Reset();
        FacebookUtil.Initialize();
        PlayerLoop.RunFrame(0.02f);
        FriendScoresTab tab = Ui.Build<FriendScoresTab>("Friends");

        FB.SetUser(new FacebookAccount() { Id = "fb-1" }, true);
        Ui.On(tab);
        Assert.False(tab.FacebookConnectButton.activeSelf);
        FB.SetUser(null);
        tab.gameObject.SetActive(false);
        Ui.On(tab);
        Assert.True(tab.FacebookConnectButton.activeSelf);
    }

    [Fact]
    public void TeamRowsFillAndOpenTheTeamDialogWhoseMemberRowOpensThePlayerCard()
    {
        using BackendServer backend = new BackendServer();
        backend.Login();
        AvatarManager avatars = new GameObject("Avatars").AddComponent<AvatarManager>();
        Texture2D picture = new Texture2D(80, 80);
        // Once Facebook is initialized, the user's id is linked to the backend player. The wait
        // ends when CurrentPlayer carries that id.
        FB.SetUser(new FacebookAccount() { Id = "fb-1", Picture = picture }, true);
        FacebookUtil.Initialize();
        BackendServer.Until(() => RaceCentralClient.CurrentPlayer.FacebookId == "fb-1");
        Player me = RaceCentralClient.CurrentPlayer;
        TeamData team = null;
        // The creator of the team is expected to be its only member, which gives the single member
        // row below.
        RaceCentralClient.TeamApi.Create("Drifters", "We drift", "DE", "TEAM3", TeamVisibility.Public, result => team = result.Data);
        BackendServer.Until(() => team != null);
        TeamDialog dialog = Ui.Build<TeamDialog>("Team");
        PlayerCardDialog card = Ui.PlayerCard(dialog);

        TeamDataItem row = Ui.Build<TeamDataItem>("TeamRow");
        // Init with a position shows that position. Init without one leaves the position text
        // empty.
        row.Init(team, 4);
        Assert.Equal("4", row.TextPosition.text);
        row.Init(team);
        Assert.Equal(new[] { "", "Drifters", team.Score.ToString() }, new[] { row.TextPosition.text, row.TextName.text, row.TextScore.text });
        Assert.Same(avatars.GetTeamAvatar("TEAM3"), row.ImageTeamAvatar.sprite);

        // Opening the dialog loads its members from the backend, so the member row appears
        // asynchronously.
        row.btnOnOpenTeamDialogClick();
        Assert.True(dialog.gameObject.activeSelf);
        BackendServer.Until(() => dialog.MemberList.Items.Count == 1);
        Assert.Equal("Drifters", dialog.NameText.text);
        TeamMemberItem member = (TeamMemberItem)dialog.MemberList.Items[0];
        Assert.Equal(new[] { "1", me.Nickname, "0" }, new[] { member.PositionText.text, member.NameText.text, member.LeaguePointsText.text });
        // The member avatar starts as the placeholder from GetPlayerAvatar and is replaced by the
        // Facebook picture's texture once that picture loads.
        Assert.Same(avatars.GetPlayerAvatar("FACEBOOK", null, 80, null), member.AvatarImage.sprite);
        BackendServer.Until(() => member.AvatarImage.sprite.texture == picture);
        FB.SetUser(null);
        Assert.Same(avatars.GetLeagueIcon(0), member.LeagueIcon.sprite);

        // Clicking a member opens the player card, whose nickname is loaded asynchronously.
        member.btnOnOpenPlayerClicked();
        Assert.True(card.gameObject.activeSelf);
        BackendServer.Until(() => card.NicknameText.text == me.Nickname);
    }
}
