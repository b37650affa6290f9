using UnityEngine;

public class AiPoint : MonoBehaviour
{
    /// <summary>
    /// ID of the point
    /// </summary>
    public int ID;

    /// <summary>
    /// Distance to previous point
    /// </summary>
    public float DistanceToPrevTile = 0;

    void OnDrawGizmos()
    {
        // Runs on every gizmo pass in the editor, selected or not.
        AiUtil.DrawSphere(transform);
    }
}
