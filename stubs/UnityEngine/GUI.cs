// Stand-in for UnityEngine.GUI (immediate-mode buttons) and Gizmos. Nothing is drawn: GUI.Button
// answers from the mouse the host sets; Gizmos record the spheres asked for.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        // Clicked when the left button is released over it in this frame; GUI's y runs down from
        // the top of the screen.
        public static bool Button(Rect position, string text)
        {
            float x = Input.mousePosition.x, y = Screen.height - Input.mousePosition.y;
            return Input.GetMouseButtonUp(0) && x >= position.x && x < position.x + position.width && y >= position.y && y < position.y + position.height;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        // Centre, radius and colour of each DrawSphere call.
        public static List<(Vector3 center, float radius, Color color)> Spheres { get; } = new List<(Vector3, float, Color)>();

        public static void DrawSphere(Vector3 center, float radius) { Spheres.Add((center, radius, color)); }

        internal static void Clear() { Spheres.Clear(); color = Color.white; }
    }
}
