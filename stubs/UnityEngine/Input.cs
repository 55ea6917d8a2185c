// Stand-in for the Unity engine (UnityEngine): Input reads what EngineHost set for this frame (touches,
// mouse, keys); Touch and KeyCode.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
        public float pressure { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Menu = 319
    }

    public static partial class Input
    {
        internal static List<Touch> pendingTouches = new List<Touch>();
        internal static Vector3 pendingMousePosition;
        internal static readonly bool[] pendingButtons = new bool[3];
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        private static Touch[] touchesField = new Touch[0];
        private static Vector3 mouse;
        private static readonly bool[] buttons = new bool[3], previousButtons = new bool[3];
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), previousKeys = new HashSet<KeyCode>();

        internal static void BeginFrame()
        {
            touchesField = pendingTouches.ToArray();
            pendingTouches = new List<Touch>();
            mouse = pendingMousePosition;
            for (int i = 0; i < 3; i++) { previousButtons[i] = buttons[i]; buttons[i] = pendingButtons[i]; }
            previousKeys.Clear(); previousKeys.UnionWith(keys); keys.Clear(); keys.UnionWith(pendingKeys);
        }
        internal static void Reset()
        {
            pendingTouches = new List<Touch>(); touchesField = new Touch[0]; pendingMousePosition = mouse = Vector3.zero;
            for (int i = 0; i < 3; i++) pendingButtons[i] = buttons[i] = previousButtons[i] = false;
            pendingKeys.Clear(); keys.Clear(); previousKeys.Clear();
        }

        public static int touchCount => touchesField.Length;
        public static Touch[] touches => touchesField.ToArray();
        public static Touch GetTouch(int index) => touchesField[index];
        /// <summary>
        /// Always true here, as is mousePresent below; Unity reports whether the device actually
        /// has a touchscreen or a mouse.
        /// </summary>
        public static bool touchSupported => true;
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool mousePresent => true;
        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Always zero here, as is acceleration on the next line; Unity reports the scroll wheel's
        /// movement and the accelerometer reading.
        /// </summary>
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static Vector3 acceleration => Vector3.zero;
        public static bool GetMouseButton(int button) => buttons[button];
        public static bool GetMouseButtonDown(int button) => buttons[button] && !previousButtons[button];
        public static bool GetMouseButtonUp(int button) => !buttons[button] && previousButtons[button];
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !previousKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && previousKeys.Contains(key);
        public static bool anyKey => keys.Count > 0 || buttons.Any(b => b);
        public static bool anyKeyDown => keys.Except(previousKeys).Any() || Enumerable.Range(0, 3).Any(GetMouseButtonDown);
        /// <summary>
        /// Any axis or button name gives 0 or false here, with no lookup; Unity reads the axes set
        /// up in its Input Manager and throws ArgumentException for a name that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        public static bool GetButton(string buttonName) => false;
        public static bool GetButtonDown(string buttonName) => false;
    }
}
