/*
 * Animates a bar's width toward a fraction of its background's width, given by the current track's
 * rate. UpdateRateBar measures the background and sets the target width, and Update eases the
 * moving bar toward that target every frame once one is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    public class RateBar : MonoBehaviour
    {
        public Image MovingBar;
        public Image BgBarImage;

        private float barWidth;
        private float barHeight;

        private float newWidth;
        private float velocity;

        private bool isDoneUpdating;

        public void UpdateRateBar()
        {
            barWidth = BgBarImage.GetComponent<RectTransform>().rect.width;
            barHeight = BgBarImage.GetComponent<RectTransform>().rect.height;
            // This is reset before the mode check, so in Cup mode Update stops animating and the
            // bar keeps whatever width it already has.
            isDoneUpdating = false;

            if (GameManager.CurrentGameMode != Enums.GameModes.Cup)
            {
                // Mathf.Lerp clamps the rate to 0..1. A rate of 0.25 on a background 400 wide
                // gives a target of 100, and any rate above 1 fills the bar.
                newWidth = Mathf.Lerp(0, barWidth, OnlineTrackHandler.instance.GetTrackRate(GameManager.CurrentTrackId));
                isDoneUpdating = true;
            }
        }

        void Update()
        {

            
            // A zero target eases the bar down to empty.
            if (isDoneUpdating)
            {
                // SmoothDamp keeps its state in velocity between frames, and 0.5 s is roughly the
                // time it takes to close the gap. The height is pinned to the background's height.
                var width = Mathf.SmoothDamp(MovingBar.rectTransform.sizeDelta.x, newWidth, ref velocity, 0.5f);

                MovingBar.rectTransform.sizeDelta = new Vector2(width, barHeight);
            }
        }
    }
}
