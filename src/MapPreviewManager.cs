using Bellaria;
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws a mini-map of a track: Cells are the grid's images in track order, and each shows the
/// sprite of its block code, from GravelSprites for gravel cells (type 1) and AsphaltSprites
/// otherwise, turned by its rotation in 90 degree steps.
/// </summary>
public class MapPreviewManager : MonoBehaviour
{
    public Image[] Cells;
    public Sprite[] AsphaltSprites;
    public Sprite[] GravelSprites;
    public Text TrackNameText;

    /// <summary>
    /// The name shown is trackName, or the map's own name when none is given. Cells beyond the
    /// map's strings are left as they were.
    /// </summary>
    public void SetMapPreview(MapData map, string trackName = null)
    {
        string[] blocks = Utilities.GetListFromCommaSeparated(map.BlockCharacters);
        string[] rotations = Utilities.GetListFromCommaSeparated(map.RotationCharacters);
        string[] types = Utilities.GetListFromCommaSeparated(map.TypeCharacters);

        for (int i = 0; i < Cells.Length && i < blocks.Length; i++)
        {
            Sprite[] sprites = int.Parse(types[i]) == 1 ? GravelSprites : AsphaltSprites;
            Cells[i].sprite = sprites[int.Parse(blocks[i])];
            Cells[i].rectTransform.localRotation = Quaternion.Euler(0, 0, -90 * int.Parse(rotations[i]));
        }

        if (TrackNameText != null)
        {
            TrackNameText.text = trackName != null ? trackName : map.Name;
        }
    }
}
