/*
 * Ui builds in code the menu objects the tests need. Build makes an inactive component and lets a
 * preset set some fields first. Fill then gives each public field still null a child object,
 * sprite, clip or empty array, reaching two levels of children below the built object, and On
 * switches it on once the setup is complete. CupTourTests logs in with a CupManager, builds menus
 * and dialogs with these helpers, and checks what the cup preview, cup info, tour info, tour
 * progress panel and career tab show. It drives frames with PlayerLoop and sends server-side
 * player changes through BackendServer.Push.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RaceCentral.Azure.Models;
using RaceCentral.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static RaceCentral.Enums;

/// <summary>
/// Builds the objects a test touches in the place of the scene's prefabs.
/// </summary>
internal static class Ui
{
    /// <summary>
    /// T on a new inactive object (its messages run when the test activates it). Unset public
    /// GameObject and component fields get child objects, filled the same way; Sprite and AudioClip
    /// fields get one named by the field, and arrays an empty array.
    /// </summary>
    public static T Build<T>(string name, Transform parent = null, Action<T> preset = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(parent);
        T component = go.AddComponent<T>();
        // The preset runs before Fill, so any field it sets is kept, and Fill only fills the rest.
        preset?.Invoke(component);
        Fill(component, 0);
        return component;
    }

    static void Fill(Component component, int depth)
    {
        foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = f.FieldType;
            object value = null;
            // Set fields are left alone. Depth 0 is the built component and only depths up to 2
            // are filled, so a component three levels down keeps null fields, which also ends
            // recursion between types that reference each other.
            if (f.GetValue(component) != null || depth > 2)
            {
                continue;
            }
            if (type == typeof(Sprite))
            {
                value = new Sprite { name = f.Name };
            }
            else if (type == typeof(AudioClip))
            {
                value = new AudioClip { name = f.Name };
            }
            else if (type.IsArray)
            {
                // A zero-length array of the element type, so loops over the field see no items.
                value = Array.CreateInstance(type.GetElementType(), 0);
            }
            else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject child = new GameObject(f.Name);
                child.transform.SetParent(component.transform);
                // A GameObject field gets a bare child. A component field gets the component on a
                // new child, which is filled one level deeper.
                value = type == typeof(GameObject) ? child : (object)child.AddComponent(type);
                if (value is Component added)
                {
                    Fill(added, depth + 1);
                }
            }
            // Only null fields get here. Other reference types are set back to null, while
            // value-type fields never reach this line because their boxed value is never null.
            f.SetValue(component, value);
        }
    }

    /// <summary>
    /// An active SoundManager with its sources and clips.
    /// </summary>
    public static SoundManager Sound()
    {
        return On(Build<SoundManager>("Sound"));
    }

    /// <summary>
    /// An active PopupManager with its hidden notification popup.
    /// </summary>
    public static PopupManager Popups()
    {
        // The notification popup is built under the manager with a RectTransform added in its
        // preset. It stays inactive, since only the manager is switched on.
        return On(Build<PopupManager>("Popups", null, p => p.NotificationPopup = Build<RaceCentral.UI.Popup>("Popup", p.transform, q => q.gameObject.AddComponent<RectTransform>())));
    }

    public static T On<T>(T component) where T : Component
    {
        component.gameObject.SetActive(true);
        return component;
    }

    /// <summary>
    /// The player card (its league tab's list with a row prefab, its tracks tab's slots) and the
    /// other dialogs in an active UIDialogManager.
    /// </summary>
    public static PlayerCardDialog PlayerCard(params BaseDialog[] others)
    {
        LeagueCardUI league = Build<LeagueCardUI>("League", null, l => l.ScoreItemPrefab = Build<LeaderboardItem>("Row"));
        PlayerCardDialog card = Build<PlayerCardDialog>("PlayerCard", null, c =>
        {
            c.LeagueTab = Build<PlayerCardLeagueTab>("LeagueTab", null, t => t._leagueCardUI = league);
            c.TracksTab = Build<MyTracksTab>("TracksTab", null, t => t.SlotContainer = Build<SlotContainer>("Slots"));
        });
        // The card is appended after any other dialogs passed in. Only the dialog manager is
        // switched on; the card and its tabs stay inactive.
        On(Build<UIDialogManager>("Dialogs", null, d => d.Dialogs = others.Append(card).ToArray()));
        return card;
    }

    public static T[] Many<T>(int count, Transform parent) where T : Component
    {
        // Each object is named by the type name plus its index, such as Image0, Image1 and Image2.
        return Enumerable.Range(0, count).Select(i => Build<T>(typeof(T).Name + i, parent)).ToArray();
    }

    /// <summary>
    /// An active row or marker prefab: T with an Image and a Button on its object.
    /// </summary>
    public static GameObject Row<T>(string name, Transform parent = null) where T : Component
    {
        // Image and Button are added before the row is switched on, so the row's own component
        // finds them when it starts.
        GameObject row = Build<T>(name, parent).gameObject;
        row.AddComponent<Image>();
        row.AddComponent<Button>();
        row.SetActive(true);
        return row;
    }

    public static Sprite[] Sprites(int count)
    {
        return Enumerable.Range(0, count).Select(i => new Sprite { name = "S" + i }).ToArray();
    }

    /// <summary>
    /// The race menu in UIManager, the leaderboard (a UI object, as its lists) in UIDialogManager,
    /// the backend handlers; the menu's cup and tour progress stay inactive.
    /// </summary>
    public static RaceMenu Menus()
    {
        UIManager ui = Build<UIManager>("UI");
        RaceMenu menu = Build<RaceMenu>("RaceMenu", ui.transform);
        ui.Menus = new BaseMenu[] { menu };
        // Children made by Fill, including the cup and tour progress objects, are switched off, so
        // only the ones a test turns on will run.
        foreach (Transform child in menu.transform)
        {
            child.gameObject.SetActive(false);
        }
        LeaderboardDialog board = Build<LeaderboardDialog>("Leaderboard", null, b =>
        {
            b.RaceMenuUI = menu;
            b.LeaderboardItemPrefab = Row<LeaderboardItem>("Row");
            b.CupStandingItemPrefab = Row<CupscoreItem>("Standing");
            b.PlayerItem = Row<LeaderboardItem>("PlayerRow", b.transform);
        });
        // The board and its four score lists get a RectTransform each.
        foreach (Component c in new Component[] { board, board.CupRaceList, board.CupStandingsList, board.GlobalScoreList, board.FriendScoreList })
        {
            c.gameObject.AddComponent<RectTransform>();
        }
        UIDialogManager dialogs = Build<UIDialogManager>("Dialogs", null, d => d.Dialogs = new BaseDialog[] { board });
        // The handlers sit on new active objects, so they start at once, before the UI below is
        // switched on.
        foreach (Type type in new[] { typeof(CupBackendHandler), typeof(UIManagerBackendHandler), typeof(EventBackendHandler), typeof(AvatarManager), typeof(OnlineTrackHandler) })
        {
            new GameObject(type.Name).AddComponent(type);
        }
        // These are switched on last, once every field and dialog is wired.
        foreach (Component c in new Component[] { ui, menu, dialogs, board })
        {
            On(c);
        }
        return menu;
    }

    /// <summary>
    /// Logs in with a CupManager, which fetches the cup and the player's places on login.
    /// </summary>
    public static CupManager LoginWithCup(BackendServer backend)
    {
        // SelectedCup is static, so it is cleared to make the wait below depend on this login's
        // fetch. Positions starts empty so that the length check waits for the fetched places.
        CupManager.SelectedCup = null;
        CupManager cups = new GameObject("Cups").AddComponent<CupManager>();
        cups.Positions = new int?[0];
        backend.Login();
        // Three positions, one per track of the server's cup, mark the fetch as done.
        BackendServer.Until(() => CupManager.SelectedCup != null && cups.Positions.Length == 3);
        return cups;
    }

    public static BaseHighscore Score(string id, float lap, float total = 0)
    {
        // The nickname is "P" plus the id, so id "7" is shown as "P7".
        return new BaseHighscore { Player = new CompactPlayer { Id = id, Nickname = "P" + id }, BestLap = lap, Total = total };
    }

    public static TourMapPreview Track(string id, RewardTier? tier, int score = 0)
    {
        CompactPlayer creator = new CompactPlayer { Nickname = "Maker " + id, AvatarCode = "AVATAR2" };
        // The 31.5-second target time is shown by the menu as "0:31.50".
        return new TourMapPreview { PlayerTier = tier, Score = score, MapData = new MapData { Id = id, TargetTime = 31.5f }, Creator = creator };
    }

    public static void SetTour(params TourMapPreview[] tracks)
    {
        // The static list and the track count are set together so that both describe the same
        // tour.
        OnlineTrackHandler.OnlineTracks = tracks.ToList();
        OnlineTrackHandler.NumOfTracks = tracks.Length;
    }
}

/// <summary>
/// Cups, tours and the career tab as the menu runs them.
/// </summary>
public class CupTourTests
{
    static IEnumerable<bool> Gifts(CareerTab tab)
    {
        // Reads whether the reward indicator child under the cup and event buttons is active, in
        // that order.
        return new[] { tab.CupButton, tab.EventButton }.Select(x => x.transform.FindChild("RewardIndicatorEffect").gameObject.activeSelf);
    }

    [Fact]
    public void CupPreviewAndStartPanelShowTheServersCup()
    {
        using BackendServer backend = new BackendServer();
        Ui.LoginWithCup(backend);
        CupPreviewUI preview = Ui.Build<CupPreviewUI>("Preview");
        preview.PreviewItems = Ui.Many<CupPreviewItem>(3, preview.transform);
        Ui.On(preview);
        Assert.Equal(new[] { "1000", "600", "300" }, preview.PreviewItems.Select(x => x.CoinText.text));
        Assert.Equal(new[] { "300", "20", "-2", "3" }, new[] { preview.PreviewItems[0].XpText.text, preview.PreviewItems[1].LpText.text, preview.FeeText.text, preview.TrackAmountText.text });
        // Time left shows days, then hours, with a trailing space.
        Assert.Matches(@"^\d+d \d+h $", preview.TimeLeftText.text);
        Assert.True(preview.YesButton.interactable);
        // After Tickets drops to 1, the preview is switched off and on again. On the fresh
        // activation, Yes is disabled.
        backend.Push("Tickets", 1);
        BackendServer.Until(() => PlayerProgression.Tickets == 1);
        preview.gameObject.SetActive(false);
        preview.gameObject.SetActive(true);
        Assert.False(preview.YesButton.interactable);

        GameManager.CurrentTrackId = "map-2";
        CupStartPanel start = Ui.On(Ui.Build<CupStartPanel>("Start"));
        // map-2 is shown as track 2 of the cup's 3.
        Assert.Equal(new[] { "Canyon Run", "2", "3" }, new[] { start.MapPreview.TrackNameText.text, start.TrackNumText.text, start.CupMapsNum.text });
    }

    [Fact]
    public void CupInfoMarksTheCurrentTrackAndPlacesAndAMarkerClickOpensItsRace()
    {
        using BackendServer backend = new BackendServer();
        CupManager cups = Ui.LoginWithCup(backend);
        GameManager.CurrentGameMode = GameModes.Cup;
        GameManager.CurrentWindow = Window.RaceMenu;
        GameManager.CurrentTrackId = "map-1";
        // Track 1 has place 4. Track 2 is completed without a place and shows DNF. Track 3 is
        // neither, so its text is empty and hidden.
        cups.Positions = new int?[] { 4, null, null };
        CupManager.SelectedCup.MapPreviews[1].IsCompleted = true;
        RaceMenu menu = Ui.Menus();
        CupInfo info = menu.CupInfoUI;
        info.RaceMarkerPrefab = Ui.Row<ProgressPanelRaceMarker>("Marker");
        Ui.On(info);
        info.UpdateCupProgress();
        // Frames let the selected marker reach its 1.4 scale.
        PlayerLoop.RunFrames(20, 1f / 60f);

        ProgressPanelRaceMarker[] markers = info.ProgressionPanel.GetComponentsInChildren<ProgressPanelRaceMarker>();
        Assert.Equal(3, markers.Length);
        Assert.Same(info.SelectedRaceMarker, markers[0].GetComponent<Image>().sprite);
        Assert.Equal(1.4f, markers[0].transform.localScale.x, 3);
        Assert.Same(info.UnselectedRaceMarker, markers[1].GetComponent<Image>().sprite);
        Assert.Equal(new[] { "4", "DNF", "" }, markers.Select(x => x.PositionText.text));
        Assert.Equal(new[] { true, true, false }, markers.Select(x => x.PositionText.gameObject.activeSelf));
        Assert.False(markers[0].TierImage.gameObject.activeSelf);

        // Clicking the third marker selects map-3 with its 36.2-second target time. The selection
        // sprite moves to that marker and the first marker shrinks back to scale 1.
        markers[2].GetComponent<Button>().onClick.Invoke();
        PlayerLoop.RunFrames(20, 1f / 60f);
        Assert.Equal("map-3", GameManager.CurrentTrackId);
        Assert.Equal(36.2f, GameManager.selectedTrackTargetTime, 3);
        Assert.Same(info.SelectedRaceMarker, markers[2].GetComponent<Image>().sprite);
        Assert.Equal(1f, markers[0].transform.localScale.x, 3);
    }

    [Fact]
    public void TourInfoAndProgressPanelFollowTheTrackTiers()
    {
        // No backend is started here: only the frame loop is reset, and the tour is set
        // statically.
        PlayerLoop.Reset();
        Ui.SetTour(Ui.Track("t1", RewardTier.First), Ui.Track("t2", null), Ui.Track("t3", RewardTier.Second));
        GameManager.CurrentGameMode = GameModes.Tour;
        GameManager.CurrentTrackId = "t2";
        RaceMenu menu = Ui.Menus();
        TourInfo info = menu.TourInfoUI;
        info.RaceMarkerPrefab = Ui.Row<ProgressPanelRaceMarker>("Marker");
        info.TierTrophieSprites = Ui.Sprites(4);
        Ui.On(info);
        info.UpdateTourProgress();
        PlayerLoop.RunFrame(1f / 60f);

        ProgressPanelRaceMarker[] markers = info.ProgressionPanel.GetComponentsInChildren<ProgressPanelRaceMarker>();
        Assert.Equal(new[] { "Maker t2", "AVATAR2", "0:31.50" }, new[] { info.TrackCreatorNameText.text, info.Avatar.sprite.name, info.TargetTimeText.text });
        Assert.Same(info.SelectedRaceMarker, markers[1].GetComponent<Image>().sprite);
        // Only tracks with a tier show a tier image. t3's tier Second uses sprite index 1.
        Assert.Equal(new[] { true, false, true }, markers.Select(x => x.TierImage.gameObject.activeSelf));
        Assert.Same(info.TierTrophieSprites[1], markers[2].TierImage.sprite);
        Assert.Equal(new[] { true, false, true }, new[] { TourInfo.TourStarted, TourInfo.TourFinished, TourInfo.TutorialTourReadyForGarage });

        TourProgressPanel panel = Ui.Build<TourProgressPanel>("Progress");
        panel.TierMarkers = Ui.Many<Image>(3, panel.transform);
        panel.TierTrophieSprites = Ui.Sprites(4);
        // The bar is 119 wide before activation. After 120 frames its width is 119 × 18 / 50 ≈
        // 42.84 and its text reads 36%, since 18 / 50 = 0.36.
        panel.ProgressBar.rectTransform.sizeDelta = new Vector2(119, 10);
        Ui.On(panel);
        PlayerLoop.RunFrames(120, 1f / 60f);
        Assert.Equal(119 * 18 / 50f, panel.ProgressBar.rectTransform.sizeDelta.x, 2);
        Assert.Equal("36%", panel.ProgressBarText.text);
        // The middle tier marker is hidden, matching t2, which has no tier.
        Assert.False(panel.TierMarkers[1].gameObject.activeSelf);

        // Clicking a marker switches the current track and refreshes the creator text straight
        // away, without running a frame.
        markers[0].GetComponent<Button>().onClick.Invoke();
        Assert.Equal("t1", GameManager.CurrentTrackId);
        Assert.Equal("Maker t1", info.TrackCreatorNameText.text);
    }

    [Fact]
    public void CareerTabFollowsLevelTracksMailboxAndQueuedLevelUps()
    {
        using BackendServer backend = new BackendServer();
        Ui.Sound();
        // Clears the static tour, so the wait after login only passes once the tracks loaded by
        // OnlineTrackHandler are in.
        Ui.SetTour();
        EventManager.ActiveEvent = null;
        // The queue is static, so it is cleared to leave only this login's level-ups in it.
        UIDialogManager.LevelUpQueue.Clear();
        new GameObject("Tracks").AddComponent<OnlineTrackHandler>();
        new GameObject("Events").AddComponent<EventManager>();
        UIDialogManager dialogs = Ui.Build<UIDialogManager>("Dialogs");
        // The level-up dialog made by Fill is switched off, so its being active later shows that a
        // level-up was displayed.
        dialogs.LevelUpDialog.SetActive(false);
        Ui.On(dialogs);
        GameManager game = new GameObject("Game").AddComponent<GameManager>();
        // One cup result and no event results should light only the cup's gift indicator.
        game.Mailbox = new Mailbox { CupResults = new List<CupResultData> { new CupResultData() }, EventResults = new List<EventResultData>() };
        Ui.LoginWithCup(backend);
        BackendServer.Until(() => OnlineTrackHandler.NumOfTracks > 0);

        // 450 experience is expected to raise the player to level 3.
        backend.Push("Experience", 450);
        BackendServer.Until(() => PlayerProgression.CurrentUserLevel == 3);

        CareerTab tab = Ui.Build<CareerTab>("Career");
        // Each button gets a Button and a RewardIndicatorEffect child, the objects Gifts and the
        // interactable check read.
        foreach (GameObject button in new[] { tab.CupButton, tab.EventButton, tab.TourButton })
        {
            button.AddComponent<Button>();
            new GameObject("RewardIndicatorEffect").transform.SetParent(button.transform);
        }
        foreach (GameObject mask in new[] { tab.CupLockMask, tab.EventLockMask })
        {
            mask.AddComponent<Text>();
            // The lock masks get their text from the UI.UnlockLevel key, shown below as "Unlocks
            // at level 5".
            mask.AddComponent<TranslatableItem>().Key = "UI.UnlockLevel";
        }
        Ui.On(tab);
        // At level 3, tour and cup can be pressed while the event stays locked, and its mask names
        // level 5.
        Assert.Equal(new[] { true, true, false }, new[] { tab.TourButton, tab.CupButton, tab.EventButton }.Select(x => x.GetComponent<Button>().interactable));
        Assert.Equal(new[] { false, true }, new[] { tab.CupLockMask.activeSelf, tab.EventLockMask.activeSelf });
        Assert.Equal("Unlocks at level 5", tab.EventLockMask.GetComponent<Text>().text);
        Assert.Equal(new[] { true, false }, Gifts(tab));
        Assert.True(dialogs.LevelUpDialog.activeSelf);
        Assert.NotEmpty(dialogs.ShownLevelUpRewards);
        // After the tab is switched on, the level-up dialog is open with its rewards and the queue
        // has been emptied.
        Assert.Empty(UIDialogManager.LevelUpQueue);

        // A mailbox holding only an event result moves the indicator from cup to event, checked
        // without running a frame.
        game.Mailbox = new Mailbox { CupResults = new List<CupResultData>(), EventResults = new List<EventResultData> { new EventResultData() } };
        Assert.Equal(new[] { false, true }, Gifts(tab));

        PlayerLoop.RunFrame(1f / 60f);
        // Both time texts are set only after a frame has run.
        Assert.Equal(("2d 23h ", "Unavailable"), (tab.DailyTimeLeftText.text, tab.EventTimeLeftText.text));

        // Shown again once both features are unlocked, with both lock masks hidden.
        backend.Push("Experience", 1000);
        // 1000 experience is expected to reach level 5, which unlocks the event as well.
        BackendServer.Until(() => PlayerProgression.CurrentUserLevel == 5);
        tab.gameObject.SetActive(false);
        Ui.On(tab);
        Assert.False(tab.CupLockMask.activeSelf || tab.EventLockMask.activeSelf);
    }
}
