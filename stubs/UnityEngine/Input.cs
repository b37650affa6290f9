// Stand-in for UnityEngine.Input, Touch and TouchPhase: the host sets the mouse and the touches,
// the game reads them; a button release counts for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly bool[] held = new bool[3];
        static readonly HashSet<int> released = new HashSet<int>(), releasedNext = new HashSet<int>();
        static Touch[] currentTouches = new Touch[0];

        public static Vector3 mousePosition { get; set; }

        // Host side: a release shows in GetMouseButtonUp until the end of the next frame.
        public static void SetMouseButton(int button, bool down)
        {
            if (held[button] == down) return;
            held[button] = down;
            if (!down) releasedNext.Add(button);
        }

        public static void SetTouches(params Touch[] touches) { currentTouches = (Touch[])touches.Clone(); }

        public static bool GetMouseButtonUp(int button) { return released.Contains(button) || releasedNext.Contains(button); }

        public static int touchCount { get { return currentTouches.Length; } }
        public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }
        public static Touch GetTouch(int index) { return currentTouches[index]; }

        internal static void BeginFrame()
        {
            released.Clear();
            released.UnionWith(releasedNext);
            releasedNext.Clear();
        }

        internal static void Clear()
        {
            released.Clear();
            releasedNext.Clear();
            for (int i = 0; i < held.Length; i++) held[i] = false;
            currentTouches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
