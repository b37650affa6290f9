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
            UIDialogManager.instance.GetDialog<LeaderboardDialog>().DeleteListScores(false);
        }

        /// <summary>
        /// The event podium, shown in event mode only.
        /// </summary>
        public EventInfo EventInfoUI;

        /// <summary>
        /// Sets the menu up for the current game mode; in event mode the podium shows the cached
        /// event scores.
        /// </summary>
        public void Init()
        {
            bool isEvent = GameManager.CurrentGameMode == Enums.GameModes.Event;
            EventInfoUI.gameObject.SetActive(isEvent);
            if (isEvent)
            {
                EventInfoUI.UpdateEventInfo(EventManager.EventScores);
            }
        }
    }
}
