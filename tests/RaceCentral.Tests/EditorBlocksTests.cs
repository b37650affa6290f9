using System;
using System.IO;
using UnityEngine;
using Xunit;

public class EditorBlocksTests
{
    // A block prefab: a collider and a body, renderers under WheelPiles and Graphics/Pines.
    static GameObject Prefab(string name)
    {
        var root = new GameObject(name);
        root.AddComponent<BoxCollider2D>();
        root.AddComponent<Rigidbody2D>();
        var piles = new GameObject("WheelPiles");
        piles.transform.SetParent(root.transform);
        new GameObject("Pile").AddComponent<MeshRenderer>().transform.SetParent(piles.transform);
        var graphics = new GameObject("Graphics");
        graphics.transform.SetParent(root.transform);
        var pines = new GameObject("Pines");
        pines.transform.SetParent(graphics.transform);
        pines.AddComponent<MeshRenderer>();
        return root;
    }

    static Block3dModelsControl Control(out GameObject cell, out Transform block)
    {
        var control = new GameObject("TrackGrid").AddComponent<Block3dModelsControl>();
        control.Models = new[] { Prefab("Asphalt0") };
        control.GravelModels = new[] { Prefab("Gravel0") };
        control.DecorationModels = new GameObject[] { Prefab("Deco0"), null };
        cell = new GameObject("12");
        block = new GameObject("Block").transform;
        block.SetParent(cell.transform);
        block.gameObject.AddComponent<ModelHandler>();
        new GameObject("OldModel").transform.SetParent(block);
        return control;
    }

    [Fact]
    public void SetModelInGrid_PlacesAStrippedCopyAndClearsTheOldModelAtFrameEndAndTheDragCopyKeepsIts()
    {
        PlayerLoop.Reset();
        var control = Control(out var cell, out var block);

        control.SetModelInGrid(cell, 0, 1);
        Assert.Equal(2, block.childCount); // the old model goes when the frame ends
        PlayerLoop.RunFrame(0.02f);

        Assert.Equal(1, block.childCount);
        var model = block.GetChild(0);
        Assert.NotSame(control.GravelModels[0], model.gameObject);
        Assert.Equal(0.6f, model.localScale.x, 4);
        Assert.Equal(Vector3.zero, model.localPosition);
        Assert.False(model.GetComponent<BoxCollider2D>().enabled);
        Assert.True(model.GetComponent<Rigidbody2D>().isKinematic);
        Assert.All(model.GetComponentsInChildren<MeshRenderer>(), r => Assert.False(r.enabled));
        // The prefab itself is untouched.
        Assert.True(control.GravelModels[0].GetComponent<BoxCollider2D>().enabled);
        Assert.True(control.GravelModels[0].transform.FindChild("Graphics/Pines").GetComponent<MeshRenderer>().enabled);

        // The drag copy keeps the models it has.
        control.SetModelOnDragObj(cell, 0, 0);
        control.SetModelOnDragObj(cell, 0, 2);
        PlayerLoop.RunFrame(0.02f);
        Assert.Equal(3, block.childCount);
        Assert.StartsWith("Asphalt0", block.GetChild(1).name);
        Assert.StartsWith("Deco0", block.GetChild(2).name);
        Assert.True(block.GetChild(2).GetComponent<Rigidbody2D>().isKinematic);
    }

    [Fact]
    public void OtherTypesNullPrefabsAndEmptyCellsPlaceNothing()
    {
        PlayerLoop.Reset();
        var control = Control(out var cell, out var block);

        control.SetModelInGrid(cell, 0, 3);
        control.SetModelInGrid(cell, 1, 2);
        control.SetModelOnDragObj(new GameObject("EmptyCell"), 0, 0);
        PlayerLoop.RunFrame(0.02f);

        Assert.Equal(1, block.childCount);
        Assert.Equal("OldModel", block.GetChild(0).name);
    }

    [Fact]
    public void SortBlocksToRotationAndGetBlockStart2x2_GiveWhatTheirCommentsStateAndMinusOneWithAnErrorForNoMatch()
    {
        PlayerLoop.Reset();
        var control = new GameObject("TrackGrid").AddComponent<Block3dModelsControl>();
        Assert.Equal(new[] { 11, 12, 13, 10 }, control.SortBlocksToRotation(1, new[] { 10, 11, 12, 13 }));

        Assert.Equal(15, control.GetBlockStart2x2(0, 2, 30));
        Assert.Equal(30, control.GetBlockStart2x2(1, 1, 30));
        Assert.Equal(16, control.GetBlockStart2x2(2, 1, 30));
        Assert.Equal(16, control.GetBlockStart2x2(0, 3, 30));
        Assert.Equal(29, control.GetBlockStart2x2(1, 2, 30));
        Assert.Equal(29, control.GetBlockStart2x2(3, 0, 30));
        var log = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(log);
        try { Assert.Equal(-1, control.GetBlockStart2x2(0, 5, 30)); }
        finally { Console.SetOut(old); }
        Assert.Contains("Can't find grid place!", log.ToString());
    }

    [Fact]
    public void SetObjectsInGrid_FillsRowsOfCellsXLimitDownward()
    {
        PlayerLoop.Reset();
        var grid = new GameObject("Grid").AddComponent<SimpleGridSystem>();
        grid.CellSize = new Vector2(2f, 1f);
        grid.CellsXLimit = 3;
        grid.Padding = new Vector3(0.5f, 0.25f, -1f);
        for (int i = 0; i < 5; i++)
            new GameObject("Item" + i).transform.SetParent(grid.transform);

        grid.SetObjectsInGrid();
        PlayerLoop.RunFrame(0.02f);
        Assert.Equal(new Vector3(4.5f, -0.25f, -1f), grid.transform.GetChild(2).localPosition);
        Assert.Equal(new Vector3(2.5f, -1.25f, -1f), grid.transform.GetChild(4).localPosition);

        grid.UpToDown = false;
        grid.SetObjectsInGrid();
        Assert.Equal(new Vector3(2.5f, 1.25f, -1f), grid.transform.GetChild(4).localPosition);
    }

    [Fact]
    public void RotatePieceTo_ShiftsEachExitOnePlaceDownPerTurn()
    {
        var exits = new TrackPieceExits { TrackRotation = 0, Exits = new[] { true, true, false, false } };

        exits.RotatePieceTo(1);
        Assert.Equal(new[] { true, false, false, true }, exits.Exits);
        exits.RotatePieceTo(3);
        Assert.Equal(new[] { true, true, false, false }, exits.Exits);
        Assert.Equal(0, exits.TrackRotation);
    }
}
