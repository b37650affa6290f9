// Stand-in for UnityEngine.GUI (immediate-mode buttons) and Gizmos. Nothing is drawn: GUI.Button
// records its label and returns true once for a label the host pressed; Gizmos record the
// spheres asked for.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        static readonly HashSet<string> presses = new HashSet<string>();

        // Labels of the buttons drawn in this frame's OnGUI.
        public static List<string> Buttons { get; } = new List<string>();

        // Host side: the next GUI.Button with this label returns true.
        public static void Press(string text) { presses.Add(text); }

        public static bool Button(Rect position, string text)
        {
            Buttons.Add(text);
            return presses.Remove(text);
        }

        internal static void BeginFrame() { Buttons.Clear(); }
        internal static void Clear() { Buttons.Clear(); presses.Clear(); Gizmos.Clear(); }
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
