using UnityEngine;

namespace RaceCentral.Trackeditor
{
    /// <summary>
    /// On bar blocks and grid cells: the theme of the block and its rotation in quarter turns.
    /// </summary>
    public class TrackEditor_selectBlockControl : MonoBehaviour
    {
        public int Type;
        public int Rotate;

        /// <summary>
        /// 0..3; the 2×2 drag offsets follow this value.
        /// </summary>
        public int getRotate()
        {
            return Rotate;
        }
    }
}
