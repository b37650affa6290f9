/*
 * Makes one track grid cell respond to pointer input: a short tap, a press held long enough to
 * lift the cell's block, and the release that drops a lifted block on another cell. OnMouseDown
 * starts a timer, and Update lifts the block after 0.3 seconds. Update then builds a floating copy
 * through SelectSlotBlock and moves it over the hovered cell each frame. Because Unity sends
 * OnMouseUp to the collider the press began on, the origin cell's OnMouseUp drops onto the hovered
 * cell, while OnMouseUpAsButton handles a release on the same cell. Drag state is shared with
 * other cells through the manager's isDragingSlot, SlotSelectRotation, startDragBlock and
 * ScrollingGrid.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RaceCentral.Trackeditor;
using RaceCentral.UI;

public class DragSlot : MonoBehaviour {

    /// <summary>
    /// Hold time before a press lifts the block; a press at 5.0 s lifts on the first frame past 5.3
    /// s.
    /// </summary>
    const float DRAG_TIME = 0.3f;

    private TrackEditorManager TEM;

    public Vector3 placeInCamera = new Vector3(0f, 0f, 0f);

    private bool pressingDown;
    private bool DragingSlot = false;
    private bool DragSetup = false;
    private float pressDownTime;
    private int DragingBlock;
    private int DragBlockType;
    private GameObject DragObject;

    public Material DefaultMat;
    public Material LockMaterial;
    private bool _active;
    /// <summary>
    /// Setting the flag also swaps the material, so Renderer must be assigned first; false shows
    /// the lock material and refuses drops here.
    /// </summary>
    public bool Active {
        get { return _active; }
        set {
            _active = value;
            if (value) {
                Renderer.material = DefaultMat;
            }
            else {
                Renderer.material = LockMaterial;
            }
        }
    }

    public MeshRenderer Renderer;
    public int BlockPlace;
    public bool InCameraArea {
        get { return isInCameraArea(); }
    }
    /// <summary>
    /// The cell's index in the track array is its GameObject name, which must parse as an integer.
    /// </summary>
    private int CurrentBlockInSlot {
        get { return TrackEditorManager.instance.track[int.Parse(name)]; }
    }

    void Start() {
        TEM = GameObject.Find("TrackEditorGUI").GetComponent<TrackEditorManager>();
    }

    void Update() {
        if (pressingDown) {
            // A second touch turns the press into a pinch or pan, so the pending lift is
            // cancelled.
            if (Input.touchCount > 1) {
                pressingDown = false;
            }

            // A lift needs all four: held over 0.3 s, grid not scrolling, slot content other than
            // the empty block, and the pointer still over this cell.
            if (pressDownTime + DRAG_TIME < Time.time && !TrackEditorManager.instance.ScrollingGrid && CurrentBlockInSlot != TrackEditorManager.EMPTY_BLOCK && TEM.MouseOverObj == gameObject) {
                // The block and type are read before placing the empty block on this cell, because
                // CurrentBlockInSlot reads track at this same index.
                DragingBlock = CurrentBlockInSlot;
                // The rotation of the cell's first child is saved so that the copy and the later
                // drop keep the lifted block's orientation.
                TEM.SlotSelectRotation = gameObject.transform.GetChild(0).rotation;
                DragBlockType = TEM.track_block_type[int.Parse(name)];
                TEM.selectBlock(TrackEditorManager.EMPTY_BLOCK, TEM.BlockUsingHandler.FindTrackIntCategory(TEM.track_block_type));
                TEM.selectedBlock_rotate = GetComponent<TrackEditor_selectBlockControl>().getRotate();
                TEM.SetStartDragBlock(true);

                TEM.placeBlockInGrid(int.Parse(gameObject.name), TEM.trackBlocksTransAsphalt[TEM.selectedBlock].rotation);

                // Clearing pressingDown makes the lift fire once. DragSetup false makes the
                // DragingSlot branch build the copy in this same frame.
                pressingDown = false;
                DragingSlot = true;
                DragSetup = false;
            }
            else if (TrackEditorManager.instance.ScrollingGrid) {
                // If the grid started scrolling during the hold, the press is dropped and no block
                // is lifted.
                pressingDown = false;
                DragingSlot = false;
                DragSetup = false;
            }
        }
        else {
            if (TEM.MouseOverObj != gameObject) {
                pressingDown = false;
            }
        }
        if (DragingSlot) {
            if (!DragSetup) {
                SelectSlotBlock();
            }
            // The same offsets as a bar drag apply: multi-cell blocks move by whole cells per
            // rotation so that the hovered cell stays a fixed corner.
            if (TEM.getSelectedBlockSize() == 1) {
                DragObject.transform.position = TEM.MouseOverObj.transform.position + new Vector3(0, 0, TEM.DRAG_OBJ_Z);
            }
            else {
                if (DragObject.transform.position != TEM.MouseOverObj.transform.position) {
                    if (TEM.selectedBlock_rotate == 0) {
                        DragObject.transform.position = TEM.MouseOverObj.transform.position + new Vector3(0, 0, TEM.DRAG_OBJ_Z);
                    } else if (TEM.selectedBlock_rotate == 1) {
                        DragObject.transform.position = TEM.MouseOverObj.transform.position + new Vector3(0, -TEM.GridSystem.CellSize.y, TEM.DRAG_OBJ_Z);
                    } else if (TEM.selectedBlock_rotate == 2) {
                        DragObject.transform.position = TEM.MouseOverObj.transform.position + new Vector3(TEM.GridSystem.CellSize.x, -TEM.GridSystem.CellSize.y, TEM.DRAG_OBJ_Z);
                    } else if (TEM.selectedBlock_rotate == 3) {
                        DragObject.transform.position = TEM.MouseOverObj.transform.position + new Vector3(TEM.GridSystem.CellSize.x, 0, TEM.DRAG_OBJ_Z);
                    }
                }
            }
            // Releasing the left button anywhere ends the slot drag and removes the copy, even
            // when OnMouseUp placed nothing.
            if (Input.GetMouseButtonUp(0)) {
                DragingSlot = false;
                TEM.SetStartDragBlock(false);
                if (DragObject != null) {
                    DragSetup = false;
                    Destroy(DragObject);
                    TEM.isDragingSlot = false;
                }
            }
        }
    }

    /// <summary>
    /// Re-selects the lifted block with its source cell and type. It marks a slot drag in progress
    /// so drops use SlotSelectRotation, then creates the pointer-following copy with that rotation,
    /// unit scale and raycasts passing through.
    /// </summary>
    void SelectSlotBlock() {
        TEM.SelectBlockOnSlot(DragingBlock, int.Parse(name), DragBlockType);
        DragSetup = true;
        TEM.isDragingSlot = true;
        DragObject = Instantiate(GetPrefab(DragingBlock.ToString()), Input.mousePosition, TEM.SlotSelectRotation) as GameObject;
        TrackEditorManager.instance.TrackGrid.GetComponent<Block3dModelsControl>().SetModelOnDragObj(DragObject, DragingBlock, DragBlockType);
        DragObject.transform.localScale = Vector3.one;
        DragObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
        TEM.SetStartDragBlock(true);
    }

    /// <summary>
    /// The name argument is not read; every block uses one shared prefab and gets its model
    /// afterwards from Block3dModelsControl.
    /// </summary>
    UnityEngine.Object GetPrefab(string paramPrefabName) {
        return Resources.Load("editor/Prefabs/TrackBlockPrefab");
    }

    void OnMouseDown() {
        // A press counts only on an unlocked cell inside the camera area, while no drag runs and
        // no popup, dialog or mask is showing.
        if (Active && !TEM.startDragBlock && (isInCameraArea()) && !PopupManager.instance.MaskButton.activeSelf && !TrackEditorUIManager.instance.Mask.activeSelf && !UIDialogManager.instance.MaskButton.activeSelf && !PopupManager.instance.IsPopUpOpen) {
            TrackEditorManager.instance.ScrollingGrid = false;
            pressingDown = true;
            pressDownTime = Time.time;
        }
    }

    void OnMouseUp() {
        //------From other slot to this slot---------
        pressingDown = false;

        // The drop needs all of these: the hovered cell differs from this one, is unlocked and
        // inside the camera area, the grid is not scrolling, no mask is showing, at least one of
        // the selected block remains, and a slot drag is in progress.
        if (TEM.MouseOverObj != gameObject && !PopupManager.instance.MaskButton.activeSelf && !UIDialogManager.instance.MaskButton.activeSelf &&!TrackEditorManager.instance.ScrollingGrid && TEM.MouseOverObj.GetComponent<DragSlot>().InCameraArea && !TrackEditorUIManager.instance.Mask.activeSelf && TEM.MouseOverObj.GetComponent<DragSlot>().Active && TEM.BlockUsingHandler.GetRemainingBlocks(TEM.selectedBlock, TEM.selectedBlock_type) > 0 && TEM.isDragingSlot) {

            if (TEM.selectedBlock_type == 0 || TEM.selectedBlock_type == 1) {
                if (TEM.isDragingSlot) {
                    TEM.placeBlockInGrid(int.Parse(TEM.MouseOverObj.name), TEM.SlotSelectRotation);
                    TEM.selectBlock(-1, TEM.BlockUsingHandler.FindTrackIntCategory(TEM.track_block_type));
                }
                else {
                    TEM.placeBlockInGrid(int.Parse(TEM.MouseOverObj.name), TEM.trackBlocksTransAsphalt[TEM.selectedBlock].rotation);
                }
            }
            else if (TEM.selectedBlock_type == 2) {
                if (TEM.isDragingSlot) {
                    TEM.placeBlockInGrid(int.Parse(TEM.MouseOverObj.name), TEM.SlotSelectRotation);
                    TEM.selectBlock(-1, TEM.BlockUsingHandler.FindTrackIntCategory(TEM.track_block_type));
                }
                else {
                    TEM.placeBlockInGrid(int.Parse(TEM.MouseOverObj.name), TEM.trackBlocksTransDecoration[TEM.selectedBlock].rotation);
                }
            }

            DragSetup = false;
            DragingSlot = false;
            if (DragObject != null) {
                Destroy(DragObject);
            }
            TEM.isDragingSlot = false;
            TEM.SetStartDragBlock(false);
        }
        // ScrollingGrid is reset on every release, whether or not a drop happened.
        TrackEditorManager.instance.ScrollingGrid = false;
    }
    
    void OnMouseUpAsButton() {
        //------OnButtonPress---------
        pressingDown = false;

        // A tap on this cell places the lifted block here when a slot drag is active; otherwise
        // the manager treats it as a plain cell press.
        if (TEM.MouseOverObj == gameObject && Active && !PopupManager.instance.MaskButton.activeSelf && !UIDialogManager.instance.MaskButton.activeSelf && !TrackEditorManager.instance.MouseOverBlocking && !TrackEditorManager.instance.ScrollingGrid && (isInCameraArea()) && !TrackEditorUIManager.instance.Mask.activeSelf) {
            if (TEM.isDragingSlot) {
                TEM.placeBlockInGrid(int.Parse(TEM.MouseOverObj.name), TEM.SlotSelectRotation);
                TEM.selectBlock(-1, TEM.BlockUsingHandler.FindTrackIntCategory(TEM.track_block_type));
            }
            else {
                TEM.GridSlotButton(int.Parse(name));
            }
        }
        TEM.SetStartDragBlock(false);

        TrackEditorManager.instance.ScrollingGrid = false;
    }
    
    /// <summary>
    /// Reads the pointer in the grid camera's viewport, 0 to 1 on each axis, and accepts only x
    /// from 0.1 to 0.9 and y from 0.25 to 0.85, bounds excluded; e.g. a pointer at 90% height gives
    /// y 0.9 and is refused. The result is also stored in placeInCamera.
    /// </summary>
    bool isInCameraArea() {
        placeInCamera = TrackEditorManager.instance.GridCamera.ScreenToViewportPoint(Input.mousePosition);
        if (placeInCamera.x >  0.1f && placeInCamera.x < 0.9f && placeInCamera.y < 0.85f && placeInCamera.y > 0.25f) {
            return true;
        }
        else {
            return false;
        }
    }

}
