// Stand-in for UnityEngine.Input, Touch and TouchPhase: the host sets the mouse and the touches,
// the game reads them; button presses and releases count for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly bool[] held = new bool[3];
        static readonly HashSet<int> pressed = new HashSet<int>(), released = new HashSet<int>();
        static readonly HashSet<int> pressedNext = new HashSet<int>(), releasedNext = new HashSet<int>();
        static Touch[] currentTouches = new Touch[0];

        public static Vector3 mousePosition { get; set; }

        // Host side: a change shows in GetMouseButtonDown/Up during the next frame.
        public static void SetMouseButton(int button, bool down)
        {
            if (held[button] == down) return;
            held[button] = down;
            (down ? pressedNext : releasedNext).Add(button);
        }

        public static void SetTouches(params Touch[] touches) { currentTouches = (Touch[])touches.Clone(); }

        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return pressed.Contains(button) || pressedNext.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return released.Contains(button) || releasedNext.Contains(button); }

        public static int touchCount { get { return currentTouches.Length; } }
        public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }
        public static Touch GetTouch(int index) { return currentTouches[index]; }

        internal static void BeginFrame()
        {
            pressed.Clear();
            released.Clear();
            pressed.UnionWith(pressedNext);
            released.UnionWith(releasedNext);
            pressedNext.Clear();
            releasedNext.Clear();
        }

        internal static void Clear()
        {
            BeginFrame();
            BeginFrame();
            for (int i = 0; i < held.Length; i++) held[i] = false;
            currentTouches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
