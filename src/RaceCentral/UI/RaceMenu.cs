using Bellaria.Azure;
using RaceCentral.Azure.Models;
using UnityEngine;

namespace RaceCentral.UI
{
    /// <summary>
    /// The pre-race menu: the leaderboard tabs, the cup and tour progress bars and the event podium.
    /// </summary>
    public class RaceMenu : BaseMenu
    {
        /// <summary>
        /// The leaderboard tabs of the race menu.
        /// </summary>
        public enum TabTypes { CupRaceList, CupTotalList, GlobalScoreList, FriendScoreList }

        /// <summary>
        /// Offers the Facebook login for friend scores; hidden once the friends are known.
        /// </summary>
        public GameObject FacebookButton;

        /// <summary>
        /// The progress bars of the cup and of the tour.
        /// </summary>
        public CupInfo CupInfoUI;
        public TourInfo TourInfoUI;

        /// <summary>
        /// The rating of the selected track.
        /// </summary>
        public RateBar RateBarUI;

        /// <summary>
        /// The cup's preview popup (a CupPreviewUI), offered to a player who has not joined the cup.
        /// </summary>
        public GameObject CupPreviewPopup;

        /// <summary>
        /// The career tab's tour button: the tour opens on its first track without a tier, or on
        /// its first track when every track has one.
        /// </summary>
        public void OpenTour()
        {
            GameManager.CurrentGameMode = Enums.GameModes.Tour;
            int raceIndex = 0;
            for (int i = 0; i < OnlineTrackHandler.NumOfTracks; i++)
            {
                if (!OnlineTrackHandler.OnlineTracks[i].PlayerTier.HasValue)
                {
                    raceIndex = i;
                    break;
                }
            }
            OpenRaceMenu(raceIndex);
        }

        /// <summary>
        /// The career tab's cup button: a player who has not joined the cup gets its preview; a
        /// joined one gets the cup on its first map not completed, or on its first map.
        /// </summary>
        public void OpenCup()
        {
            if (!CupManager.SelectedCup.Participated)
            {
                CupPreviewPopup.SetActive(true);
            }
            else
            {
                GameManager.CurrentGameMode = Enums.GameModes.Cup;
                int raceIndex = 0;
                for (int i = 0; i < CupManager.instance.GetCupMapCount(); i++)
                {
                    if (!CupManager.SelectedCup.MapPreviews[i].IsCompleted)
                    {
                        raceIndex = i;
                        break;
                    }
                }
                OpenRaceMenu(raceIndex);
            }
        }

        /// <summary>
        /// The cup preview's yes button: joins the cup on the backend; once joined, the entry fee
        /// is paid in tickets and the cup opens.
        /// </summary>
        public void JoinCup()
        {
            CupPreviewPopup.SetActive(false);
            RaceCentralClient.CupApi.Join(CupManager.SelectedCup.CupId, JoinCupCallback);
        }

        private void JoinCupCallback(Result<string> result)
        {
            if (result.Success)
            {
                CupManager.SelectedCup.Participated = true;
                PlayerProgression.UpdateStats(new StatsTransaction(0, -RaceCentralClient.Config.CupEntryFee, 0, 0), StatsChangeType.UsedCurrency, Item.Default);
                OpenCup();
            }
            else
            {
                ErrorManager.ShowFatalError(result.Error.Message);
            }
        }

        /// <summary>
        /// The window steps of EventManager.OpenEvent, then the track at raceIndex is selected.
        /// </summary>
        private void OpenRaceMenu(int raceIndex)
        {
            GameManager.instance.ResetHighscoreList();
            GameManager.PreviousWindow = GameManager.CurrentWindow;
            GameManager.CurrentWindow = Enums.Window.RaceMenu;
            UIManager.instance.ToggleWindow<RaceMenu>();
            Init();
            UIManager.instance.PlayButton.interactable = true;
            RaceMarkerButton(raceIndex);
        }

        /// <summary>
        /// The play button: an event starts through EventManager's ticket check; a cup or tour
        /// races the selected track.
        /// </summary>
        public void Play()
        {
            if (GameManager.CurrentGameMode == Enums.GameModes.Event)
            {
                EventManager.Instance.StartCheckEvent();
            }
            else if (GameManager.CurrentGameMode == Enums.GameModes.Cup)
            {
                GameManager.StartRace(CupManager.instance.SelectedMapData);
            }
            else
            {
                GameManager.StartRace(OnlineTrackHandler.OnlineTracks[OnlineTrackHandler.instance.GetTrackIndexWithID(GameManager.CurrentTrackId)].MapData);
            }
        }

        /// <summary>
        /// Shows the cup race list of the leaderboard and fetches it if it is not found yet.
        /// </summary>
        public void OpenCupRaceTab()
        {
            UIDialogManager.instance.GetDialog<LeaderboardDialog>().SwitchLeaderboard(TabTypes.CupRaceList, true);
        }

        /// <summary>
        /// Selects the cup or tour track at that progress-bar index: it becomes the race's track
        /// with its target time, its marker is highlighted and the leaderboard lists its scores.
        /// </summary>
        public void RaceMarkerButton(int raceIndex)
        {
            MapData map;
            if (GameManager.CurrentGameMode == Enums.GameModes.Cup)
            {
                map = CupManager.SelectedCup.MapPreviews[raceIndex].MapData;
                UIManager.instance.SelectTrack(map.Id);
                CupInfoUI.UpdateCupProgress();
            }
            else
            {
                map = OnlineTrackHandler.OnlineTracks[raceIndex].MapData;
                UIManager.instance.SelectTrack(map.Id);
                TourInfoUI.UpdateTourProgress();
            }
            GameManager.selectedTrackTargetTime = map.TargetTime;
            RateBarUI.UpdateRateBar();
            UIDialogManager.instance.GetDialog<LeaderboardDialog>().DeleteListScores(false);
        }

        /// <summary>
        /// The event podium, shown in event mode only.
        /// </summary>
        public EventInfo EventInfoUI;

        /// <summary>
        /// Sets the menu up for the current game mode: the cup's or the tour's progress, or in event
        /// mode the podium, which shows the cached event scores until the event's statistics arrive.
        /// </summary>
        public void Init()
        {
            bool isEvent = GameManager.CurrentGameMode == Enums.GameModes.Event;
            EventInfoUI.gameObject.SetActive(isEvent);
            CupInfoUI.gameObject.SetActive(GameManager.CurrentGameMode == Enums.GameModes.Cup);
            TourInfoUI.gameObject.SetActive(GameManager.CurrentGameMode == Enums.GameModes.Tour);
            if (isEvent)
            {
                EventInfoUI.UpdateEventInfo(EventManager.EventScores);
                EventBackendHandler.instance.GetEventStatistics();
            }
        }
    }
}
