/*
 * Shows a lap time on the track results screen and compares it with the player's personal best.
 * SetPlayerScores chooses between two helpers: SetRecordTimeField prints a time in a given color,
 * and SetTimeDifferenceField prints the yellow gap to the best time.
 */
namespace RaceCentral.UI
{
    using UnityEngine;
    using UnityEngine.UI;

    public class MyTracksResultUI : MonoBehaviour
    {
        public Text PBTimeField, LastTimeField;

        private void OnEnable()
        {
        }

        public void SetPlayerScores(float sessionBest, float playerBest)
        {
            // A best of 0 counts as having no earlier best, so the session time is shown as both
            // the record and the best.
            if (playerBest != 0)
            {
                // A higher time is slower. For example, with a best of 62.5 and a session of 63.1,
                // the difference is -0.6. The best time stays in the best-time field and the
                // last-time field shows the 0.6 gap. A time equal to the best takes the green
                // branch.
                if (sessionBest > playerBest)
                {
                    float difference = playerBest - sessionBest;
                    PBTimeField.text = GameManager.FloatToTime(playerBest, "#0:00.00");
                    SetTimeDifferenceField(difference);
                }
                else
                {
                    SetRecordTimeField(sessionBest, Color.green);
                    PBTimeField.text = GameManager.FloatToTime(sessionBest, "#0:00.00");
                }
            }
            else
            {
                SetRecordTimeField(sessionBest, Color.green);
                PBTimeField.text = GameManager.FloatToTime(sessionBest, "#0:00.00");
            }
        }

        public void SetRecordTimeField(float lapTime, Color paramColor)
        {
            LastTimeField.color = paramColor;
            LastTimeField.text = GameManager.FloatToTime(lapTime, "#0:00.00");
        }

        public void SetTimeDifferenceField(float difference)
        {
            LastTimeField.color = Color.yellow;
            // The difference may arrive negative, so both checks and both printed values use its
            // absolute size. Gaps under 60 seconds use the "split" format, and gaps over 60 use
            // "0:00.00".
            if(Mathf.Abs(difference) < 60)
            {
                LastTimeField.text = "+ " + GameManager.FloatToTime(Mathf.Abs(difference), "split");
            }
            else if(Mathf.Abs(difference) > 60)
            {
                LastTimeField.text = "+ " + GameManager.FloatToTime(Mathf.Abs(difference), "0:00.00");
            }

        }
    }
}
