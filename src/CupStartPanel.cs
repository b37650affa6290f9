/*
 * On enable, shows the selected cup map's preview (skipped when none is selected), the current
 * track's number and the number of maps in the cup.
 */
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

public class CupStartPanel : MonoBehaviour
{
    public MapPreviewManager MapPreview;
    public Text TrackNumText;
    public Text CupMapsNum;

    private void OnEnable()
    {
        var refMapData = CupManager.instance.SelectedMapData;
        if (refMapData != null)
        {
            MapPreview.SetMapPreview(refMapData);
        }
        // The index is zero-based, so the first map of the cup shows as 1.
        TrackNumText.text = (CupManager.instance.GetIndexWithMapId(GameManager.CurrentTrackId) + 1).ToString();

        CupMapsNum.text = CupManager.instance.GetCupMapCount().ToString();
    }
}
