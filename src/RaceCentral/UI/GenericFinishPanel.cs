using System.Collections.Generic;
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    /// <summary>
    /// The finish screen of cup, event and tutorial races, showing the place reached.
    /// </summary>
    public class GenericFinishPanel : MonoBehaviour
    {
        public Text PositionText;
        public GameObject NewBestNotifier;
        public GameObject StandingsButton;
        public GameObject TutorialFinishText;

        private int? cachedPosition;

        /// <summary>
        /// Keeps the place the player held before this race, on the cup map or in the event.
        /// </summary>
        public void CacheCurrentProgression()
        {
            cachedPosition = null;
            if (GameManager.CurrentGameMode == Enums.GameModes.Cup)
            {
                int race = CupManager.instance.GetCurrentRace();
                if (race >= 0 && race < CupManager.instance.Positions.Length)
                {
                    cachedPosition = CupManager.instance.Positions[race];
                }
            }
            else if (GameManager.CurrentGameMode == Enums.GameModes.Event)
            {
                cachedPosition = EventManager.CurrentPlayerEventSessionPosition;
            }
        }

        /// <summary>
        /// The place is one more than the other players faster in total than the better of this
        /// session and the player's stored entry; ties do not push the player down.
        /// </summary>
        public void SetCupPosition(List<BaseHighscore> cupHighscores, float sessionTime, bool goToCupStandings)
        {
            float best = sessionTime;
            foreach (var score in cupHighscores)
            {
                if (score.Player.Id == GameManager.UserId && score.Total < best)
                {
                    best = score.Total;
                }
            }
            int position = 1;
            foreach (var score in cupHighscores)
            {
                if (score.Player.Id != GameManager.UserId && score.Total < best)
                {
                    position++;
                }
            }
            StandingsButton.SetActive(goToCupStandings);
            ShowPosition(position);
        }

        public void SetEventPosition(int position)
        {
            ShowPosition(position);
        }

        public void SetTutorialFinish()
        {
            PositionText.gameObject.SetActive(false);
            NewBestNotifier.SetActive(false);
            TutorialFinishText.SetActive(true);
        }

        private void ShowPosition(int position)
        {
            TutorialFinishText.SetActive(false);
            PositionText.gameObject.SetActive(true);
            PositionText.text = position.ToString();
            NewBestNotifier.SetActive(!cachedPosition.HasValue || position < cachedPosition.Value);
        }
    }
}
