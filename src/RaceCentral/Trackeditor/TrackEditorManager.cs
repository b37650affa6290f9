using System;
using UnityEngine;

namespace RaceCentral.Trackeditor
{
    /// <summary>
    /// The editor's model and controller: the grid (block, type and rotation per cell, 18 for an
    /// empty cell), the selected block and the drag state. Placing a block takes one from the
    /// player's TrackeditorBlocks and a block taken off the grid is given back.
    /// </summary>
    public class TrackEditorManager : MonoBehaviour
    {
        public const int EMPTY_BLOCK = 18;
        public const int START_LINE = 2;

        public static TrackEditorManager instance;
        public static bool EraserMode;

        // The grid's cells are the children of TrackGrid, named by their index.
        public GameObject TrackGrid;
        public SimpleGridSystem GridSystem;
        public Camera GridCamera;
        public float DRAG_OBJ_Z = -10f;
        // Bar blocks by block number; asphalt ones serve gravel as well.
        public Transform[] trackBlocksTransAsphalt;
        public Transform[] trackBlocksTransDecoration;
        // Block numbers that cover 2×2 cells.
        public int[] LargeBlocks = new int[0];

        public int[] track;
        public int[] track_block_type;
        public int[] track_rotate;

        public int selectedBlock = -1;
        public int selectedBlock_type;
        public int selectedBlock_rotate;
        public int selectedTheme;
        public Quaternion SlotSelectRotation;

        public bool isStartLine;
        public bool startDragBlock;
        public bool isDragingSlot;
        public bool ScrollingGrid;
        public bool MouseOverBlocking;
        public GameObject MouseOverObj;

        public BlockUsingHandler BlockUsingHandler = new BlockUsingHandler();

        void Awake()
        {
            instance = this;
            EraserMode = false;
        }

        void Start()
        {
            // A new track: every cell empty, in the selected theme. The grid opens in cell order
            // with the track-editor level: level L of the highest level M in
            // ProgressionUnlocks.TrackEditorLevels opens the first (L + 1) / (M + 1) of the cells,
            // so level 0 already has a part of the grid and level M has all of it. Locked cells
            // show LockMaterial.
            int cells = TrackGrid.transform.childCount;
            int[] levels = ProgressionUnlocks.TrackEditorLevels;
            int open = cells * (PlayerProgression.TrackEditorLevel + 1) / (levels[levels.Length - 1] + 1);
            track = new int[cells];
            track_block_type = new int[cells];
            track_rotate = new int[cells];
            for (int i = 0; i < cells; i++)
            {
                track[i] = EMPTY_BLOCK;
                track_block_type[i] = selectedTheme;
                TrackGrid.transform.GetChild(i).GetComponent<DragSlot>().Active = i < open;
            }
        }

        public void setEraserMode()
        {
            EraserMode = !EraserMode;
        }

        public void SetStartDragBlock(bool value)
        {
            startDragBlock = value;
        }

        /// <summary>
        /// -1 clears the selection. A block from the bar brings the bar block's rotation along.
        /// </summary>
        public void selectBlock(int blockNum, int type)
        {
            selectedBlock = blockNum;
            selectedBlock_type = type;
            if (blockNum >= 0 && !IsEmpty(blockNum, type))
            {
                selectedBlock_rotate = BarBlock(blockNum, type).GetComponent<TrackEditor_selectBlockControl>().getRotate();
            }
        }

        /// <summary>
        /// Selects the block lifted from a cell, keeping that cell's rotation.
        /// </summary>
        public void SelectBlockOnSlot(int block, int cellIndex, int type)
        {
            selectedBlock = block;
            selectedBlock_type = type;
            selectedBlock_rotate = track_rotate[cellIndex];
        }

        public int getSelectedBlockSize()
        {
            return Array.IndexOf(LargeBlocks, selectedBlock) >= 0 ? 2 : 1;
        }

        /// <summary>
        /// Writes the selected block into the cell and shows its model. The block that was there
        /// goes back to the player; nothing is placed when the player has none of the selected one.
        /// </summary>
        public void placeBlockInGrid(int cellIndex, Quaternion rotation)
        {
            if (!IsEmpty(selectedBlock, selectedBlock_type) && BlockUsingHandler.GetRemainingBlocks(selectedBlock, selectedBlock_type) <= 0)
                return;

            if (!IsEmpty(track[cellIndex], track_block_type[cellIndex]))
                PlayerProgression.AddNewTrackBlock(track[cellIndex], track_block_type[cellIndex], 1);
            if (!IsEmpty(selectedBlock, selectedBlock_type))
                PlayerProgression.AddNewTrackBlock(selectedBlock, selectedBlock_type, -1);

            track[cellIndex] = selectedBlock;
            track_block_type[cellIndex] = selectedBlock_type;
            track_rotate[cellIndex] = selectedBlock_rotate;

            GameObject cell = TrackGrid.transform.GetChild(cellIndex).gameObject;
            cell.GetComponent<TrackEditor_selectBlockControl>().Rotate = selectedBlock_rotate;
            cell.transform.GetChild(0).rotation = rotation;
            TrackGrid.GetComponent<Block3dModelsControl>().SetModelInGrid(cell, selectedBlock, selectedBlock_type);

            // Only one start line may be on the grid.
            isStartLine = false;
            for (int i = 0; i < track.Length; i++)
            {
                if (track[i] == START_LINE && track_block_type[i] != 2)
                    isStartLine = true;
            }
        }

        /// <summary>
        /// A tap on a cell: in eraser mode it empties the cell, otherwise it places the selected block.
        /// </summary>
        public void GridSlotButton(int cellIndex)
        {
            if (EraserMode)
            {
                selectBlock(EMPTY_BLOCK, BlockUsingHandler.FindTrackIntCategory(track_block_type));
                placeBlockInGrid(cellIndex, trackBlocksTransAsphalt[EMPTY_BLOCK].rotation);
            }
            else if (selectedBlock >= 0 && (!isStartLine || selectedBlock != START_LINE || selectedBlock_type == 2))
            {
                placeBlockInGrid(cellIndex, BarBlock(selectedBlock, selectedBlock_type).rotation);
            }
        }

        /// <summary>
        /// The test button: the grid becomes the track under test (GameManager.SendTrackValues),
        /// whose TrackSend race starts. A decoration cell (type 2) gives its block as the cell's
        /// decoration, any other cell the empty 18; the track's value is its number of cells that
        /// are not empty. It earns no cards and goes to the first slot.
        /// </summary>
        public void TestTrackButton()
        {
            int[] decorations = new int[track.Length];
            int trackValue = 0;
            for (int i = 0; i < track.Length; i++)
            {
                decorations[i] = track_block_type[i] == 2 ? track[i] : EMPTY_BLOCK;
                if (!IsEmpty(track[i], track_block_type[i]))
                    trackValue++;
            }
            GameManager.SendTrackValues = new TrackSendValues()
            {
                Blocks = string.Join(",", track),
                Rotations = string.Join(",", track_rotate),
                Types = string.Join(",", track_block_type),
                Decorations = string.Join(",", decorations),
                TrackValue = trackValue
            };
            GameManager.CurrentGameMode = Enums.GameModes.TrackSend;
            GameManager.StartRace(GameManager.SendTrackValues.GetMapData());
        }

        // Block 18 is an empty cell on the track layers; as a decoration (type 2) it is a real block.
        private static bool IsEmpty(int block, int type)
        {
            return block == EMPTY_BLOCK && type != 2;
        }

        private Transform BarBlock(int block, int type)
        {
            return type == 2 ? trackBlocksTransDecoration[block] : trackBlocksTransAsphalt[block];
        }
    }
}
