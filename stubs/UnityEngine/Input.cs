// Stand-in for Unity's Input and Screen: the host sets the mouse, keys and touches of the coming frames.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only Moved is named here. A default Touch therefore has phase 0, which names nothing in this
    /// stub but is Began in Unity's TouchPhase.
    /// </summary>
    public enum TouchPhase { Moved = 1 }
    public enum KeyCode
    {
        Escape = 27,
        A = 97, B, C, L = 108, M,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Vector3 s_MousePosition;
        internal static readonly bool[] s_Buttons = new bool[3];
        static readonly bool[] s_Previous = new bool[3];
        static bool[] s_Current = new bool[3];
        internal static readonly HashSet<KeyCode> s_KeysPressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        internal static Touch[] s_Touches = new Touch[0];

        internal static void BeginFrame()
        {
            s_Current = (bool[])s_Buttons.Clone();
            s_KeysDown.Clear();
            s_KeysDown.UnionWith(s_KeysPressed);
            s_KeysPressed.Clear();
        }
        internal static void EndFrame() { s_Current.CopyTo(s_Previous, 0); }
        internal static void Reset()
        {
            s_MousePosition = Vector3.zero;
            for (int i = 0; i < 3; i++) s_Buttons[i] = s_Previous[i] = s_Current[i] = false;
            s_KeysPressed.Clear(); s_KeysDown.Clear(); s_Touches = new Touch[0];
        }

        public static Vector3 mousePosition { get { return s_MousePosition; } }
        public static bool GetMouseButton(int button) { return s_Current[button]; }
        public static bool GetMouseButtonDown(int button) { return s_Current[button] && !s_Previous[button]; }
        public static bool GetMouseButtonUp(int button) { return !s_Current[button] && s_Previous[button]; }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
        /// <summary>
        /// In Unity, GetKey stays true for every frame the key is held. Here it reads the same set
        /// as GetKeyDown, so it is true only in the frame after the host pressed the key.
        /// </summary>
        public static bool GetKey(KeyCode key) { return s_KeysDown.Contains(key); }
        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }
}
