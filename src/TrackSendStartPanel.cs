/*
 * Each time the panel is enabled, shows the map preview for the track being sent.
 */
using RaceCentral.Azure.Models;
using UnityEngine;

public class TrackSendStartPanel : MonoBehaviour
{
    public MapPreviewManager MapPreview;

    private void OnEnable()
    {
        MapPreview.SetMapPreview(GameManager.SendTrackValues.GetMapData());
    }
}
