/*
 * Updates the block bar's entries: their sprites by track category, and the block type and theme
 * of each visible entry.
 */
using UnityEngine;
using UnityEngine.UI;
using static RaceCentral.Enums;
using RaceCentral.Trackeditor;

public class BlockBarControl : MonoBehaviour
{

    public void SetTrackBlockSprites(TrackBlockCategory paramCategory, GameObject[] BlockObjects)
    {
        // Sprites are looked up by each object's name, with variant 0 for Asphalt and 1 for
        // Gravel; any other category leaves the images unchanged.
        if (paramCategory == TrackBlockCategory.Asphalt)
        {
            for (int index = 0; index < BlockObjects.Length; index++)
            {
                BlockObjects[index].GetComponent<Image>().sprite = TrackBlockSpriteHandler.getSprite(BlockObjects[index].name, 0);
            }
        }
        else if (paramCategory == TrackBlockCategory.Gravel)
        {
            for (int index = 0; index < BlockObjects.Length; index++)
            {
                BlockObjects[index].GetComponent<Image>().sprite = TrackBlockSpriteHandler.getSprite(BlockObjects[index].name, 1);
            }
        }
    }

    public void RefreshBlockBarBlockTypes(GameObject[] paramBlocks, int paramCategory)
    {

        //each block
        for (int eachBlock = 0; eachBlock < paramBlocks.Length; eachBlock++)
        {
            // Hidden entries are skipped. Each visible one needs a DragHandeler on its
            // grandparent, which receives paramCategory, while the entry's own Type takes the
            // editor's selected theme rather than paramCategory.
            if (paramBlocks[eachBlock].activeSelf)
            {
                paramBlocks[eachBlock].transform.parent.parent.GetComponent<DragHandeler>().UpdateBlockType(paramCategory);
                paramBlocks[eachBlock].GetComponent<TrackEditor_selectBlockControl>().Type = TrackEditorManager.instance.selectedTheme;
            }
        }
    }
}
