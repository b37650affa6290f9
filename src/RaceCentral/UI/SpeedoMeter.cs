/*
 * Shows speed as a bar by resizing a mask image's width and prints the car's km/h as text. Start
 * caches the mask's full width and height, so it must run before UpdateSpeedoMeter or the full
 * width reads as zero. Each update maps a 0..1 value to a target width and eases toward it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Horizontal Speedo Meter
/// Modifies the width of the Image
/// </summary>

namespace RaceCentral.UI
{
    public class SpeedoMeter : MonoBehaviour
    {
        public Image SpeedoMask;
        public Text SpeedNumTxt;

        float maskWidth;
        float maskHeight;
        float newMaskWidth;

        /// <summary>
        /// Holds SmoothDamp's current rate between calls so the easing stays continuous from frame
        /// to frame.
        /// </summary>
        float velocity;
        bool updateSpeedometer;

        void Start()
        {
            maskWidth = SpeedoMask.GetComponent<RectTransform>().rect.width;
            maskHeight = SpeedoMask.GetComponent<RectTransform>().rect.height;
        }

        public void UpdateSpeedoMeter(float currentSpeedValue)
        {
            //get current speed in kmh
            SpeedNumTxt.text = PlayerControl.instance.GetCarKMHSpeed().ToString();
            // Full width at 0 and zero width at 1, with values outside that range clamped; a width
            // of 200 and a value of 0.25 give 150.
            newMaskWidth = Mathf.Lerp(maskWidth, 0, currentSpeedValue);

            //damp the width value
            float dampedWidth = Mathf.SmoothDamp(SpeedoMask.rectTransform.sizeDelta.x, newMaskWidth, ref velocity, 0.1f);
            // The height is restored from the cached value, so only the width changes.
            SpeedoMask.rectTransform.sizeDelta = new Vector2(dampedWidth, maskHeight);
        }
    }
}
