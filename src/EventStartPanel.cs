/*
 * On enable, fills the panel from EventManager.ActiveEvent: its session length in the 0:00 pattern
 * and its map preview.
 */
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

public class EventStartPanel : MonoBehaviour
{
    public Text TimeLimitText;
    public MapPreviewManager MapPreview;

    private void OnEnable()
    {
        var refMapData = EventManager.ActiveEvent.MapPreview.MapData;
        TimeLimitText.text = GameManager.FloatToTime(EventManager.ActiveEvent.SessionLengthSeconds, "0:00");
        MapPreview.SetMapPreview(refMapData);
    }
}
