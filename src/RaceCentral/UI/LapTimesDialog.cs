/*
 * Fills a lap-times dialog from GameManager.lapTimes. ToggledLapTimesPanel clears the three text
 * columns and finds the fastest non-zero lap. It then appends one line per lap to each column: the
 * lap number, the lap time and the gap to the fastest lap.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    public class LapTimesDialog : MonoBehaviour
    {
        public Text LapTime;
        public Text LapNumber;
        public Text LapTimeDifference;

        /// <summary>
        /// Empties the three columns; ToggledLapTimesPanel also does this itself.
        /// </summary>
        public void ResetTextFields()
        {
            LapTime.text = string.Empty;
            LapNumber.text = string.Empty;
            LapTimeDifference.text = string.Empty;
        }

        public void SetLapTimes()
        {

        }

        public void SetLapNumbers()
        {

        }

        public void SetLapTimeDifferences()
        {

        }

        /// <summary>
        /// Rebuilds from scratch on each call, so repeated calls do not stack lines. With no laps,
        /// all three columns stay empty.
        /// </summary>
        public void ToggledLapTimesPanel()
        {
            LapNumber.text = string.Empty;
            LapTime.text = string.Empty;
            LapTimeDifference.text = string.Empty;
            float fastestLap = 0;

            for (int i = 0; i < GameManager.lapTimes.Count; i++)
            {
                // A zero entry counts as unset, so the first non-zero lap seeds the minimum and a
                // later zero is skipped. For laps 0, 31.2, 30.5 and 0 the minimum is 30.5.
                if (fastestLap == 0)
                {
                    fastestLap = GameManager.lapTimes[i];
                }
                if (GameManager.lapTimes[i] != 0 && GameManager.lapTimes[i] < fastestLap)
                {
                    fastestLap = GameManager.lapTimes[i];
                }
            }

            // Each lap adds a line to all three columns, so the columns stay aligned. With laps
            // 31.2 and 30.5, lap 1 gets a plus gap of 0.7 in the short pattern and lap 2 reads
            // Best Lap. Gaps of 60 s or more use the minutes pattern.
            for (int i = 0; i < GameManager.lapTimes.Count; i++)
            {
                LapNumber.text += (i + 1).ToString() + "\n";
                LapTime.text += GameManager.FloatToTime(GameManager.lapTimes[i], "#0:00.00") + "\n";

                float diff = GameManager.lapTimes[i] - fastestLap;
                if (diff == 0)
                {
                    LapTimeDifference.text += "Best Lap" + "\n";
                }
                if (diff < 0)
                {
                    if (Mathf.Abs(diff) < 60)
                    {
                        LapTimeDifference.text += " -" + GameManager.FloatToTime(Mathf.Abs(diff), "00.00") + "\n";
                    }
                    else
                    {
                        LapTimeDifference.text += " -" + GameManager.FloatToTime(Mathf.Abs(diff), "#0:00.00") + "\n";
                    }
                }
                else if (diff > 0)
                {
                    if (Mathf.Abs(diff) < 60)
                    {
                        LapTimeDifference.text += " +" + GameManager.FloatToTime(diff, "00.00") + "\n";
                    }
                    else
                    {
                        LapTimeDifference.text += " +" + GameManager.FloatToTime(diff, "#0:00.00") + "\n";                        
                    }
                }
            }
        }
    }
}
