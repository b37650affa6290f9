// Stand-in for UnityEngine.GUI (immediate-mode buttons) and Gizmos. Nothing is drawn: GUI.Button
// answers from the mouse the host sets; Gizmos keep their colour and draw nothing.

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

        // Nothing is drawn.
        public static void DrawSphere(Vector3 center, float radius) { }

        internal static void Clear() { color = Color.white; }
    }
}
