/*
 * Checks that placing a block model in the editor grid drops a stripped, scaled copy of a prefab
 * under the cell's block and removes the block's previous model only once the frame ends. The
 * helpers build a prefab with a collider, a body and nested renderers, and a grid control holding
 * one gravel prefab.
 */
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

    /// <summary>
    /// The block carries a ModelHandler and already holds one child, "OldModel", so the test can
    /// watch the old model being replaced.
    /// </summary>
    static Block3dModelsControl Control(out GameObject cell, out Transform block)
    {
        var control = new GameObject("TrackGrid").AddComponent<Block3dModelsControl>();
        control.GravelModels = new[] { Prefab("Gravel0") };
        cell = new GameObject("12");
        block = new GameObject("Block").transform;
        block.SetParent(cell.transform);
        block.gameObject.AddComponent<ModelHandler>();
        new GameObject("OldModel").transform.SetParent(block);
        return control;
    }

    [Fact]
    public void SetModelInGrid_PlacesAStrippedCopyAndClearsTheOldModelAtFrameEnd()
    {
        // Clears the shared frame loop so the single frame run below handles only the work this
        // test queues.
        PlayerLoop.Reset();
        var control = Control(out var cell, out var block);

        control.SetModelInGrid(cell, 0, 1);
        // Right after the call the block holds two children, the new copy and the old model,
        // because the old one is only removed when the frame ends.
        Assert.Equal(2, block.childCount); // the old model goes when the frame ends
        PlayerLoop.RunFrame(0.02f);

        // After one 0.02 s frame only the copy is left.
        Assert.Equal(1, block.childCount);
        var model = block.GetChild(0);
        // The copy is scaled to 0.6, checked to four decimal places, and sits at the block's
        // origin.
        Assert.Equal(0.6f, model.localScale.x, 4);
        Assert.Equal(Vector3.zero, model.localPosition);
        // A placed model takes no part in physics: its collider is off and its body is kinematic.
        Assert.False(model.GetComponent<BoxCollider2D>().enabled);
        Assert.True(model.GetComponent<Rigidbody2D>().isKinematic);
        Assert.All(model.GetComponentsInChildren<MeshRenderer>(), r => Assert.False(r.enabled));
        // The prefab itself is untouched.
        Assert.True(control.GravelModels[0].GetComponent<BoxCollider2D>().enabled);
        Assert.True(control.GravelModels[0].transform.FindChild("Graphics/Pines").GetComponent<MeshRenderer>().enabled);
    }
}
