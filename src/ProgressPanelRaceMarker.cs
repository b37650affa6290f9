/*
 * Holds a race marker's position text and tier image, which TourInfo hides and fills.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressPanelRaceMarker : MonoBehaviour {
    public Text PositionText;
    public Image TierImage;
}
