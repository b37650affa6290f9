using UnityEngine;

/// <summary>
/// Editor helpers for the AI path.
/// </summary>
public static class AiUtil
{
    /// <summary>
    /// Draws the waypoint gizmo: a yellow sphere at the point's position.
    /// </summary>
    public static void DrawSphere(Transform t)
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(t.position, 0.5f);
    }
}
