/*
 * Lays out this object's direct children in rows of CellsXLimit cells, each placed by its child
 * index, cell size and padding.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleGridSystem : MonoBehaviour {
    public Vector2 CellSize;
    public int CellsXLimit;
    public Vector3 Padding;
    public bool UpToDown = true;

    public void SetObjectsInGrid() {
        List<Transform> childObjects = GetChildObjects();
        for (int i = 0; i < childObjects.Count; i++) {
            // Example: index 5 with CellsXLimit 3 gives column 2, row 1 by integer division; a
            // CellsXLimit of zero throws here.
            float posX = (i % CellsXLimit) * CellSize.x + Padding.x;
            float posY = ((i / CellsXLimit) * CellSize.y) + Padding.y;
            Vector3 pos;
            // With UpToDown set, rows go down along negative local Y.
            if (UpToDown)
                pos = new Vector3(posX, -posY, Padding.z);
            else
                pos = new Vector3(posX, posY, Padding.z);

            childObjects[i].localPosition = pos;
        }
    }

    private List<Transform> GetChildObjects() {
        List<Transform> childObjects = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++) {
            childObjects.Add(transform.GetChild(i));
        }
        return childObjects;
    }
}
