using System.Collections.Generic;

namespace RaceCentral.Trackeditor
{
    /// <summary>
    /// The block inventory, read from PlayerProgression.TrackeditorBlocks. Blocks on the grid are
    /// taken out of Own and given back when lifted (see TrackEditorManager.placeBlockInGrid).
    /// </summary>
    public class BlockUsingHandler
    {
        /// <summary>
        /// The track's surface: the first type that is not decoration (2), else asphalt.
        /// </summary>
        public int FindTrackIntCategory(int[] types)
        {
            for (int i = 0; i < types.Length; i++)
            {
                if (types[i] != 2)
                    return types[i];
            }
            return (int)TrackBlockCategory.Asphalt;
        }

        /// <summary>
        /// How many of the block the player still has; 0 when no entry matches code and type.
        /// </summary>
        public int GetRemainingBlocks(int block, int type)
        {
            List<TrackBlockData> blocks = PlayerProgression.TrackeditorBlocks;
            for (int i = 0; i < blocks.Count; i++)
            {
                if (blocks[i].Code == block && blocks[i].Type == type)
                    return blocks[i].Own;
            }
            return 0;
        }
    }
}
