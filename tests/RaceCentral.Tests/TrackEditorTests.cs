/*
 * Drives the track editor with simulated input. Editor builds a 3×3 grid, a block bar and the UI
 * singletons in a fresh world. The helpers turn cell indexes and bar blocks into the mouse
 * messages, drag calls and touches the engine would send. Each helper steps PlayerLoop after its
 * input, so asserts see the state after Update has handled it. Tests read tem.track and
 * tem.track_rotate per cell, where empty cells hold 18. Remaining counts start at the Own value
 * Build gives blocks 2 and 5.
 */
using System.Collections.Generic;
using RaceCentral.Azure.Models;
using RaceCentral.Trackeditor;
using RaceCentral.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static RaceCentral.Enums;

public class TrackEditorTests
{
    /// <summary>
    /// A single pointer event with no EventSystem, shared by all drag calls; the cell they target
    /// comes from Hover.
    /// </summary>
    static readonly PointerEventData Pointer = new PointerEventData(null);
    internal TrackEditorManager tem;
    /// <summary>
    /// Cell i is the grid child named i, filled by Editor.
    /// </summary>
    GameObject[] cells = new GameObject[9];
    /// <summary>
    /// The bar items for the start line (block 2) and the 2×2 piece (block 5).
    /// </summary>
    DragHandeler startBar, blockBar;

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    // The editor at the highest track-editor level, with `own` of blocks 2 and 5. ProgressionUnlocks
    // needs a login's level caps when first touched.
    void Build(int own = 2)
    {
        // PlayerProgression keeps its state across tests, so it is set up only once, from an empty
        // player and the level caps of a fresh GameServer store.
        if (!PlayerProgression.Initialized)
            PlayerProgression.Init(new LoginPlayerResult { Player = new Player(), LevelCaps = new GameServer.Store().Data["LevelCaps"].ToObject<List<LevelCap>>() });
        // Level and owned blocks are reset on every Build, because each test changes the counts.
        PlayerProgression.TrackEditorLevel = 5;
        PlayerProgression.TrackeditorBlocks = new List<TrackBlockData> {
            new TrackBlockData { Code = 2, Type = 0, Own = own }, new TrackBlockData { Code = 5, Type = 0, Own = own } };
        Editor();
    }

    // The editor for the player's level and blocks: a 1000×1000 screen seen 1:1 by the camera
    // (world = screen - 500), a 3×3 grid of 100-unit cells, a bar (screen y 100, so drags start
    // above 200) with block 2 (the start line) and block 5 (a 2×2 piece), and the masks of popups,
    // dialogs and the editor, in a fresh world.
    internal void Editor()
    {
        PlayerLoop.Reset();
        Screen.width = Screen.height = 1000;
        var cam = new GameObject("Camera").AddComponent<Camera>();
        cam.tag = "MainCamera";
        // Half of the 1000-pixel height, which gives one world unit per pixel.
        cam.orthographicSize = 500;
        Ui.Popups().MaskButton = Inactive("PopupMask");
        Ui.On(Ui.Build<UIDialogManager>("Dialogs", null, d => { d.Dialogs = new BaseDialog[] { Ui.Build<CreditsDialog>("Credits") }; d.LevelUpDialog = Inactive("LevelUp"); }));
        var gui = new GameObject("TrackEditorGUI");
        gui.AddComponent<TrackEditorUIManager>().Mask = Inactive("EditorMask");
        tem = gui.AddComponent<TrackEditorManager>();
        tem.GridCamera = cam;
        tem.LargeBlocks = new[] { 5 };

        tem.TrackGrid = new GameObject("TrackGrid");
        var models = tem.TrackGrid.AddComponent<Block3dModelsControl>();
        models.Models = new GameObject[19];
        models.DecorationModels = new GameObject[19];
        // The model sits both under models/5 and in slot 5, so placed block-5 cells get a clone
        // whose name starts with CurveModel.
        Resources.Register("models/5", models.Models[5] = new GameObject("CurveModel"));
        tem.GridSystem = tem.TrackGrid.AddComponent<SimpleGridSystem>();
        tem.GridSystem.CellSize = new Vector2(100, 100);
        tem.GridSystem.CellsXLimit = 3;
        // Each cell gets the slot, selection, hover and model components the editor uses, plus a
        // Block child that receives the placed model.
        for (int i = 0; i < cells.Length; i++)
        {
            cells[i] = Child(tem.TrackGrid, i.ToString());
            var slot = cells[i].AddComponent<DragSlot>();
            slot.Renderer = cells[i].AddComponent<MeshRenderer>();
            cells[i].AddComponent<TrackEditor_selectBlockControl>();
            cells[i].AddComponent<MouseOverChecker>();
            Child(cells[i], "Block").AddComponent<ModelHandler>();
        }
        tem.GridSystem.SetObjectsInGrid();

        var bar = Child(Child(new GameObject("Blocks"), "Mask"), "TrackBlocks");
        bar.AddComponent<BarScrollControl>().MyTransform = bar.AddComponent<RectTransform>();
        // World y -400 is screen y 100, the bar's row.
        bar.transform.position = new Vector3(0, -400, 0);
        tem.trackBlocksTransAsphalt = new Transform[19];
        // Slot 18 is the Blank transform, matching the 18 that empty cells hold.
        tem.trackBlocksTransAsphalt[18] = Child(bar, "Blank").transform;
        startBar = BarBlock(bar, 2);
        blockBar = BarBlock(bar, 5);

        var prefab = new GameObject("TrackBlockPrefab");
        prefab.AddComponent<CanvasGroup>();
        Child(prefab, "Block").AddComponent<ModelHandler>();
        // Drag copies come from this prefab. Its CanvasGroup lets tests find a copy with
        // FindObjectOfType and see it gone after a drop.
        Resources.Register("editor/Prefabs/TrackBlockPrefab", prefab);

        // The cursor starts at the centre, and one frame runs so the components start before a
        // test acts.
        Input.mousePosition = new Vector3(500, 500, 0);
        PlayerLoop.RunFrame(0.02f);
    }

    // A bar item: the DragHandeler, and two levels down the block's image.
    DragHandeler BarBlock(GameObject bar, int block)
    {
        var item = Child(bar, "Bar" + block);
        var drag = item.AddComponent<DragHandeler>();
        drag.PrefabName = block.ToString();
        var image = Child(Child(item, "Frame"), block.ToString());
        image.AddComponent<Image>();
        image.AddComponent<TrackEditor_selectBlockControl>();
        tem.trackBlocksTransAsphalt[block] = image.transform;
        return drag;
    }

    void Turn(int block, int quarters)
    {
        // Both the bar image's rotation and the control's Rotate count are set; a drop is checked
        // against both.
        tem.trackBlocksTransAsphalt[block].rotation = Quaternion.Euler(0, 0, 90 * quarters);
        tem.trackBlocksTransAsphalt[block].GetComponent<TrackEditor_selectBlockControl>().Rotate = quarters;
    }

    /// <summary>
    /// SendMessage reaches every component on the cell that defines OnMouseEnter, as the engine's
    /// hover would.
    /// </summary>
    void Hover(int cell) { cells[cell].SendMessage("OnMouseEnter"); }

    internal void Press(int cell, int frames = 1)
    {
        // A hold lasts frames × 0.02 s. One frame is a tap, and the 20 frames (0.4 s) the tests
        // use lift a placed block.
        Hover(cell);
        Input.SetMouseButton(0, true);
        cells[cell].SendMessage("OnMouseDown");
        PlayerLoop.RunFrames(frames, 0.02f);
    }

    // The engine sends OnMouseUp to the pressed cell, and OnMouseUpAsButton when released over it.
    internal void Release(int pressed, int over)
    {
        Hover(over);
        Input.SetMouseButton(0, false);
        cells[pressed].SendMessage("OnMouseUp");
        if (over == pressed) cells[pressed].SendMessage("OnMouseUpAsButton");
        PlayerLoop.RunFrame(0.02f);
    }

    void Drag(DragHandeler bar, int cell)
    {
        Hover(cell);
        // OnDrag then OnEndDrag in one frame drops on the hovered cell, and the next frame lets
        // the manager settle it.
        bar.OnDrag(Pointer);
        bar.OnEndDrag(Pointer);
        PlayerLoop.RunFrame(0.02f);
    }

    static void SetTouches(TouchPhase phase, params float[] xy)
    {
        // xy holds x,y pairs, and finger ids are the pair indexes. With no coordinates the array
        // is empty, so the call clears all touches for a frame and its phase goes unused.
        var touches = new Touch[xy.Length / 2];
        for (int i = 0; i < touches.Length; i++)
            touches[i] = new Touch { fingerId = i, phase = phase, position = new Vector2(xy[2 * i], xy[2 * i + 1]) };
        Input.SetTouches(touches);
        PlayerLoop.RunFrame(0.02f);
    }

    int Remaining(int block) { return tem.BlockUsingHandler.GetRemainingBlocks(block, 0); }

    [Fact]
    public void DraggingABarBlock_CopyFollowsTheCellAndTheDropPlacesItWithTheBarRotation()
    {
        Build();
        Turn(5, 1);
        Hover(4);
        // Screen y 150 is in the bar area, below 200, so no copy is made. At y 500 the drag has
        // left the bar and the copy appears.
        Input.mousePosition = new Vector3(500, 150, 0);
        blockBar.OnDrag(Pointer);
        Assert.Null(Object.FindObjectOfType<CanvasGroup>());

        Input.mousePosition = new Vector3(500, 500, 0);
        blockBar.OnDrag(Pointer);
        var copy = Object.FindObjectOfType<CanvasGroup>();
        Assert.False(copy.blocksRaycasts);
        Assert.Equal(1, copy.transform.GetChild(0).childCount);
        Hover(1);
        blockBar.OnDrag(Pointer);
        // A 2×2 block turned once sits a cell below the hovered one.
        Assert.Equal(cells[1].transform.position + new Vector3(0, -100, tem.DRAG_OBJ_Z), copy.transform.position);

        blockBar.OnEndDrag(Pointer);
        PlayerLoop.RunFrame(0.02f);
        Assert.Null(Object.FindObjectOfType<CanvasGroup>());
        // The drop on cell 1 stores block 5 with one quarter turn and uses one of the two owned: 2
        // - 1 = 1.
        Assert.Equal(5, tem.track[1]);
        Assert.Equal(1, tem.track_rotate[1]);
        Transform block = cells[1].transform.GetChild(0);
        Assert.True(block.rotation == tem.trackBlocksTransAsphalt[5].rotation);
        Assert.StartsWith("CurveModel", block.GetChild(0).name);
        Assert.Equal(1, Remaining(5));
    }

    [Fact]
    public void MovingAPlacedBlock_TapPlacesHoldLiftsAndReleaseOverAnotherCellMovesIt()
    {
        Build();
        tem.selectBlock(5, 0);
        // With block 5 selected, a tap on cell 0 places it.
        Press(0);
        Release(0, 0);
        Assert.Equal(5, tem.track[0]);
        Assert.Equal(1, Remaining(5));

        // A 20-frame hold lifts the block. The cell returns to 18 and the count to 2 while the
        // copy follows the cursor, with no offset because the block is unturned.
        Press(0, 20);
        Assert.Equal(18, tem.track[0]);
        Assert.Equal(2, Remaining(5));
        Assert.True(tem.isDragingSlot);
        var copy = Object.FindObjectOfType<CanvasGroup>();
        Hover(4);
        PlayerLoop.RunFrame(0.02f);
        Assert.Equal(cells[4].transform.position + new Vector3(0, 0, tem.DRAG_OBJ_Z), copy.transform.position);

        // Releasing over cell 4 places the block there, clears the selection to -1 and removes the
        // copy.
        Release(0, 4);
        Assert.Equal(5, tem.track[4]);
        Assert.Equal(18, tem.track[0]);
        Assert.Equal(1, Remaining(5));
        Assert.Equal(-1, tem.selectedBlock);
        Assert.False(tem.isDragingSlot);
        Assert.Null(Object.FindObjectOfType<CanvasGroup>());
    }

    [Fact]
    public void GridScroll_DragsGlidesFlagsScrollingAndSpringsBackInsideWidenedLimits()
    {
        Build();
        var cameraParent = new GameObject("GridCameraParent").transform;
        // The camera parent starts at x 3000, so scrolling and spring-back are read as changes
        // from there.
        cameraParent.localPosition = new Vector3(3000, -2000, 0);
        var scroll = new GameObject("GridScroll").AddComponent<GridScroll>();
        scroll.GridCameraParent = cameraParent;
        scroll.UICamera = Camera.main;
        PlayerLoop.RunFrame(0.02f);

        // A new touch begins while the stored cursor holds another point: the grid stays put.
        SetTouches(TouchPhase.Stationary, 700, 500);
        scroll.gameObject.SendMessage("OnMouseDown");
        SetTouches(TouchPhase.Began, 500, 500);
        SetTouches(TouchPhase.Stationary, 500, 500);
        Assert.Equal(3000, cameraParent.localPosition.x);
        // Eight 20-pixel moves to the left push the parent right, past 3100, and set
        // ScrollingGrid.
        for (int i = 1; i <= 8; i++) SetTouches(TouchPhase.Moved, 500 - 20 * i, 500);
        float released = cameraParent.localPosition.x;
        Assert.True(released > 3100);
        Assert.True(tem.ScrollingGrid);
        scroll.gameObject.SendMessage("OnMouseUp");
        // After release the grid keeps gliding, adding more than 20 within ten frames.
        SetTouches(TouchPhase.Ended);
        PlayerLoop.RunFrames(10, 0.02f);
        Assert.True(cameraParent.localPosition.x > released + 20);

        // Without touches the mouse drags the same way.
        Input.SetTouches();
        // 200 frames let the glide stop before the mouse drag starts.
        PlayerLoop.RunFrames(200, 0.02f);
        released = cameraParent.localPosition.x;
        scroll.gameObject.SendMessage("OnMouseDown");
        for (int i = 0; i <= 8; i++) { Input.mousePosition = new Vector2(500 - 20 * i, 500); PlayerLoop.RunFrame(0.02f); }
        Assert.True(cameraParent.localPosition.x > released + 100);
        scroll.gameObject.SendMessage("OnMouseUp");

        // After CalculateGridLimits(5), x 6300 lies outside the limits. While a popup is open it
        // is held there; once the popup closes it springs back to 6200 within 200 frames.
        scroll.CalculateGridLimits(5);
        cameraParent.localPosition = new Vector3(6300, -2000, 0);
        PopupManager.ShowNotification("", "", PopupType.Information, null);
        PlayerLoop.RunFrames(10, 0.02f);
        Assert.Equal(6300, cameraParent.localPosition.x);
        PopupManager.instance.CloseAllPopups();
        PlayerLoop.RunFrames(200, 0.02f);
        Assert.Equal(6200, cameraParent.localPosition.x, 0);
    }

    [Fact]
    public void Pinch_MovesTheCameraBetweenMinAndMaxScale()
    {
        Build();
        var cameraTrans = new GameObject("GridCamera").transform;
        new GameObject("Zoom").AddComponent<TrackeditorZoomControl>().CameraTrans = cameraTrans;
        // With the editor mask active the pinch is ignored and z stays 0.
        TrackEditorUIManager.instance.Mask.SetActive(true);
        SetTouches(TouchPhase.Began, 450, 500, 550, 500);
        for (int i = 1; i <= 5; i++) SetTouches(TouchPhase.Moved, 450 - 20 * i, 500, 550 + 20 * i, 500);
        Assert.Equal(0, cameraTrans.localPosition.z);
        TrackEditorUIManager.instance.Mask.SetActive(false);

        SetTouches(TouchPhase.Ended);
        // A fresh pinch starts 100 apart. Widening to 102 moves z part way, widening to 140
        // reaches MAX_SCALE, and narrowing to 60 reaches MIN_SCALE.
        SetTouches(TouchPhase.Began, 450, 500, 550, 500);
        SetTouches(TouchPhase.Moved, 449, 500, 551, 500);
        Assert.InRange(cameraTrans.localPosition.z, 1, 59);
        for (int i = 2; i <= 20; i++) SetTouches(TouchPhase.Moved, 450 - i, 500, 550 + i, 500);
        Assert.Equal(TrackeditorZoomControl.MAX_SCALE, cameraTrans.localPosition.z);
        for (int i = 19; i >= -20; i--) SetTouches(TouchPhase.Moved, 450 - i, 500, 550 + i, 500);
        Assert.Equal(TrackeditorZoomControl.MIN_SCALE, cameraTrans.localPosition.z);
    }

    [Fact]
    public void BarScroll_FollowsTheFingerAndStopsAtItsWidthPoints()
    {
        Build();
        var bar = GameObject.Find("Blocks/Mask/TrackBlocks").GetComponent<BarScrollControl>();
        // The bar follows the finger one to one. Moves from 500 to 400 give -100. A move to 300
        // would give -200 and stops at -150, and far to the right the bar stops at 837.
        bar.SetWidthPoints(837, 150);
        SetTouches(TouchPhase.Began, 500, 100);
        SetTouches(TouchPhase.Moved, 450, 100);
        SetTouches(TouchPhase.Moved, 400, 100);
        Assert.Equal(-100, bar.MyTransform.localPosition.x, 3);
        SetTouches(TouchPhase.Moved, 300, 100);
        Assert.Equal(-149.9999f, bar.MyTransform.localPosition.x, 3);
        SetTouches(TouchPhase.Moved, 1300, 100);
        Assert.Equal(836.9999f, bar.MyTransform.localPosition.x, 3);

        // With the mask active the finger's move is ignored.
        TrackEditorUIManager.instance.Mask.SetActive(true);
        SetTouches(TouchPhase.Moved, 500, 100);
        Assert.Equal(836.9999f, bar.MyTransform.localPosition.x, 3);
    }

    [Fact]
    public void TheStartLineIsRefusedWhileOneIsOnTheGrid()
    {
        Build();
        // Once a start line sits on cell 0, a second drag makes no copy. Its drop leaves cell 4
        // empty and the count at 1.
        Drag(startBar, 0);
        Assert.True(tem.isStartLine);

        Hover(4);
        startBar.OnDrag(Pointer);
        Assert.Null(Object.FindObjectOfType<CanvasGroup>());
        startBar.OnEndDrag(Pointer);
        Assert.Equal(18, tem.track[4]);
        Assert.Equal(1, Remaining(2));
    }

    [Fact]
    public void ReleasingOnTheLiftedCellPutsTheBlockBackWithItsRotation()
    {
        Build();
        // Turned three quarters, lifted and put back on the same cell, the block keeps rotation 3
        // and its count returns to 1.
        Turn(5, 3);
        Drag(blockBar, 0);
        Press(0, 20);
        Release(0, 0);
        Assert.Equal(5, tem.track[0]);
        Assert.Equal(3, tem.track_rotate[0]);
        Assert.Equal(1, Remaining(5));
        Assert.Equal(-1, tem.selectedBlock);
    }

    [Fact]
    public void PopupsDialogsAndTheMaskBlockTapsAndLifts()
    {
        Build();
        tem.selectBlock(5, 0);
        Press(0);
        Release(0, 0);
        // Each blocker covers the editor in its own way: a popup, the credits dialog (toggled by
        // both calls whatever the flag), and the editor mask. While each is on, a tap on empty
        // cell 4 places nothing, and a hold on cell 0 released over cell 8 leaves block 5 where it
        // was.
        var blockers = new System.Action<bool>[] {
            on => { if (on) PopupManager.ShowNotification("", "", PopupType.Information, null); else PopupManager.instance.CloseAllPopups(); },
            on => UIDialogManager.instance.ToggleCreditsDialog(),
            on => TrackEditorUIManager.instance.Mask.SetActive(on) };
        foreach (var blocker in blockers)
        {
            blocker(true);
            PlayerLoop.RunFrame(0.02f);
            Press(4);
            Release(4, 4);
            Press(0, 20);
            Release(0, 8);
            blocker(false);
            Assert.Equal(18, tem.track[4]);
            Assert.Equal(5, tem.track[0]);
            Assert.Equal(18, tem.track[8]);
        }
    }

    [Fact]
    public void NoBlockIsPlacedWhenThePlayerHasNoneLeft()
    {
        // With Own 0 there is nothing to place, so the drop leaves cell 4 empty and the count at
        // 0.
        Build(0);
        Drag(blockBar, 4);
        Assert.Equal(18, tem.track[4]);
        Assert.Equal(0, Remaining(5));
    }

    [Fact]
    public void AnEraserTapGivesTheBlockBackAndABarDragLeavesEraserMode()
    {
        Build();
        Drag(blockBar, 0);
        // In eraser mode a tap on the placed block empties the cell and returns the block, taking
        // the count from 1 back to 2. The next bar drag ends eraser mode and places normally.
        tem.setEraserMode();
        Press(0);
        Release(0, 0);
        Assert.Equal(18, tem.track[0]);
        Assert.Equal(2, Remaining(5));

        Drag(blockBar, 4);
        Assert.False(TrackEditorManager.EraserMode);
        Assert.Equal(5, tem.track[4]);
    }
}
