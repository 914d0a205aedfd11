// Stand-in for the Unity engine's Input (no engine here): the keys and touches the host gives for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static Touch[] nextTouches = new Touch[0];
        static Touch[] frameTouches = new Touch[0];

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            // Reads the same one-frame set as GetKeyDown, so it is true only in the frame after
            // Press, unlike Unity, where GetKey stays true while the key is held.
            return down.Contains(key);
        }

        // "Jump" is the space key
        public static bool GetButton(string buttonName)
        {
            // Other names give false here, where Unity throws for buttons that are not defined.
            return buttonName == "Jump" && GetKey(KeyCode.Space);
        }

        public static int touchCount
        {
            get { return frameTouches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return frameTouches[index];
        }

        public static Touch[] touches
        {
            get { return (Touch[])frameTouches.Clone(); }
        }

        internal static void Press(KeyCode key)
        {
            pressed.Add(key);
        }

        internal static void SetTouches(Touch[] touches)
        {
            nextTouches = touches ?? new Touch[0];
        }

        // what the host gave becomes this frame's input
        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
            frameTouches = nextTouches;
            nextTouches = new Touch[0];
        }

        internal static void Clear()
        {
            pressed.Clear();
            BeginFrame();
        }
    }
}
