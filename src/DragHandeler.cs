/*
 * Lets a block button in the editor's block bar be dragged onto the track grid. Start finds the
 * manager and, through SetPrefab, the bar for the block type. OnDrag builds a floating copy once
 * the pointer rises above the bar, then snaps it to the grid cell under the pointer on each call.
 * OnEndDrag places the selected block in that cell if the cell accepts it, and always removes the
 * copy. UpdateBlockType switches the bar when the type changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using RaceCentral.Trackeditor;

public class DragHandeler : MonoBehaviour, IDragHandler, IEndDragHandler {
    
    private GameObject DragItem;
    private Object Prefab;
    private float startYPoint;
    private bool StartDrag = false;
    private bool SetUpDone = false;

    private TrackEditorManager TEM;
    private BarScrollControl BSC;

    private Vector3 DragStartPoint;
    private Vector3 Mousepoint;
    public int blockType;

    private float blocksize = 1f;

    private int blockNum;
    public string PrefabName;

    /// <summary>
    /// SetPrefab must run before the threshold line, since it assigns BSC. PrefabName must be an
    /// integer string or int.Parse throws; it also serves as the block number.
    /// </summary>
    private void Start() {
        TEM = GameObject.Find("TrackEditorGUI").GetComponent<TrackEditorManager>();
        SetPrefab();

        // The threshold is twice the bar's screen height; e.g. a bar at y = 150 pixels means the
        // copy appears only once the pointer passes y = 300.
        startYPoint = Camera.main.WorldToScreenPoint(BSC.MyTransform.position).y *2f;

        blockNum = int.Parse(PrefabName);
    }

    public void OnDrag(PointerEventData eventData) {
        if (Input.mousePosition.y > startYPoint && !SetUpDone) {

            // While TEM.isStartLine is set, the start line block is refused unless the selected
            // block type is 2.
            if (!TEM.isStartLine || (TEM.isStartLine && blockNum != TrackEditorManager.START_LINE) || TEM.selectedBlock_type == 2) {
                if (TrackEditorManager.EraserMode)
                {
                    TrackEditorManager.instance.setEraserMode();
                }

                // The copy starts at the pointer with the rotation of this button's grandchild;
                // Block3dModelsControl then swaps in the block's model.
                DragItem = Instantiate(Prefab, Input.mousePosition, gameObject.transform.GetChild(0).GetChild(0).rotation) as GameObject;
                DragItem.name = PrefabName;
                TrackEditorManager.instance.TrackGrid.GetComponent<Block3dModelsControl>().SetModelOnDragObj(DragItem, int.Parse(PrefabName), blockType);
                // With raycast blocking off, pointer hits pass through the copy to the grid cells
                // below, so MouseOverObj keeps tracking the cell under it.
                DragItem.GetComponent<CanvasGroup>().blocksRaycasts = false;

                TEM.selectBlock(int.Parse(PrefabName), blockType);
                TEM.SetStartDragBlock(true);

                TrackEditorManager.instance.ScrollingGrid = false;
                DragItem.transform.localScale = new Vector3(blocksize, blocksize, blocksize);
                BSC.setIsDrag(true);

                SetUpDone = true;

                StartDrag = true;
            }           
        }

        if (StartDrag) {
            // One-cell blocks sit on the hovered cell. Larger blocks shift by whole cells
            // according to rotation, so the hovered cell stays a fixed corner; e.g. rotation 2
            // moves the copy one cell right and one down. Rotations outside 0 to 3 leave the copy
            // where it was.
            if (TEM.getSelectedBlockSize() == 1) {
                DragItem.transform.position = TEM.MouseOverObj.transform.position + new Vector3(0, 0, TEM.DRAG_OBJ_Z);
            }
            else {
                if (TEM.selectedBlock_rotate == 0) {
                    DragItem.transform.position = TEM.MouseOverObj.transform.position + new Vector3(0, 0, TEM.DRAG_OBJ_Z);
                } else if (TEM.selectedBlock_rotate == 1) {
                    DragItem.transform.position = TEM.MouseOverObj.transform.position + new Vector3(0, -TEM.GridSystem.CellSize.y, TEM.DRAG_OBJ_Z);
                } else if (TEM.selectedBlock_rotate == 2) {
                    DragItem.transform.position = TEM.MouseOverObj.transform.position + new Vector3(TEM.GridSystem.CellSize.x, -TEM.GridSystem.CellSize.y, TEM.DRAG_OBJ_Z);
                } else if (TEM.selectedBlock_rotate == 3) {
                    DragItem.transform.position = TEM.MouseOverObj.transform.position + new Vector3(TEM.GridSystem.CellSize.x, 0, TEM.DRAG_OBJ_Z);
                }
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        if (StartDrag) {
            // Placement needs the hovered cell unlocked and the pointer inside the camera's usable
            // area. Types 0 and 1 take their rotation from the asphalt list, type 2 from the
            // decoration list.
            if (TEM.MouseOverObj.GetComponent<DragSlot>().Active && TEM.MouseOverObj.GetComponent<DragSlot>().InCameraArea) {
                if (TEM.selectedBlock_type == 0 || TEM.selectedBlock_type == 1) {
                    TEM.placeBlockInGrid(int.Parse(TEM.MouseOverObj.name), TEM.trackBlocksTransAsphalt[TEM.selectedBlock].rotation);
                }
                else if (TEM.selectedBlock_type == 2) {
                    TEM.placeBlockInGrid(int.Parse(TEM.MouseOverObj.name), TEM.trackBlocksTransDecoration[TEM.selectedBlock].rotation);
                }
            }
            // Cleanup runs whether or not the drop placed anything, so the bar can scroll again
            // and the next drag can set up.
            SetUpDone = false;
            StartDrag = false;
            BSC.setIsDrag(false);
            DragItem.GetComponent<CanvasGroup>().blocksRaycasts = true;
            TEM.SetStartDragBlock(false);
            Destroy(DragItem);
        }
    }

    public void UpdateBlockType(int paramType) {
        blockType = paramType;
        SetPrefab();
    }

    /// <summary>
    /// Types 0 and 1 share the track bar and type 2 uses the decoration bar; any other type leaves
    /// BSC as it was.
    /// </summary>
    private void SetPrefab() {
        Prefab = Resources.Load("editor/Prefabs/TrackBlockPrefab");
        if (blockType == 1) {
            BSC = GameObject.Find("Blocks/Mask/TrackBlocks").GetComponent<BarScrollControl>();
        }
        else if (blockType == 0) {
            BSC = GameObject.Find("Blocks/Mask/TrackBlocks").GetComponent<BarScrollControl>();
        }
        else if (blockType == 2) {
            BSC = GameObject.Find("Blocks/Mask/DecorationBlocks").GetComponent<BarScrollControl>();
        }
    }
}
