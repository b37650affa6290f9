/*
 * Writes the offline race results table by appending one line per finished driver to each of the
 * four text columns. It reads the shared GameManager race score list and lap count.
 */
namespace RaceCentral.UI
{
    using GoKart;
    using UnityEngine;
    using UnityEngine.UI;

    public class OfflineResultUI : MonoBehaviour
    {
        public Text PositionField, NameField, BestLapField, TotalTimeField;

        public void SetResultsToFields()
        {
            var position = 0;
            for (var i = 0; i < GameManager.RaceHighScore.Count; i++)
            {
                // Drivers who have not completed LapsInRace laps are skipped, and only finishers
                // are counted for position. For example, with laps of 3, 2 and 3 in a 3-lap race,
                // the first and third entries get positions 1 and 2.
                if(GameManager.RaceHighScore[i].Lap < GameManager.LapsInRace) { continue; }
                position++;
                // The fields are appended to with +=, so any text already in them stays in front
                // of the new lines.
                PositionField.text += position + "\n";
                NameField.text += GameManager.RaceHighScore[i].Name + "\n";
                TotalTimeField.text += GameManager.FloatToTime(GameManager.RaceHighScore[i].TotalRaceTime, "#0:00.00") + "\n";
                BestLapField.text += GameManager.FloatToTime(GameManager.RaceHighScore[i].bestSingleLapTime, "#0:00.00") + "\n";
                // The results flag is set only when at least one driver has finished.
                GameManager.instance.IsShowingRaceResults = true;
            }
        }

        public void SetTrackTestTimeFields()
        {

        }
    }
}
