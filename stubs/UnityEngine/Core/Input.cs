// Stand-in for UnityEngine.Input (and Touch, TouchPhase, KeyCode): input state, fed by the driver (headless: nothing pressed unless the player says so).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Key codes (the ones the scripts and the driver use).</summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    /// <summary>The phase of a touch.</summary>
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    /// <summary>One finger on the screen.</summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Keyboard, mouse and touch state. Headless nothing is pressed; the driver can press a key or click
    /// for one frame (<see cref="EngineLoop.PressKey"/>, <see cref="EngineLoop.Click"/>).
    /// </summary>
    public class Input
    {
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
        static readonly List<Touch> s_Touches = new List<Touch>();
        static Vector3 s_MousePosition;
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary>
        /// Always false here, unlike Unity, which reports whether the device supports touch.
        /// </summary>
        public static bool touchSupported { get { return false; } }

        public static bool anyKey { get { return s_KeysHeld.Count > 0; } }

        public static bool anyKeyDown { get { return s_KeysDown.Count > 0; } }

        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
        public static bool GetKey(KeyCode key) { return s_KeysHeld.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }

        public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
        public static bool GetKey(string name) { return GetKey(Parse(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(Parse(name)); }

        static KeyCode Parse(string name)
        {
            KeyCode k;
            if (name == "escape") return KeyCode.Escape;
            // An unknown name gives None, and so false, here, unlike Unity, which throws an
            // ArgumentException.
            return Enum.TryParse(name, true, out k) ? k : KeyCode.None;
        }

        public static bool GetMouseButtonDown(int button) { return s_KeysDown.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return s_KeysHeld.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return s_KeysUp.Contains(KeyCode.Mouse0 + button); }

        public static int touchCount { get { return s_Touches.Count; } }

        public static Touch[] touches { get { return s_Touches.ToArray(); } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Count) throw new ArgumentException("Index out of bounds.");
            return s_Touches[index];
        }

        /// <summary>Value of a virtual axis ("Mouse ScrollWheel", "Horizontal"...); 0 unless the driver set it.</summary>
        public static float GetAxis(string axisName)
        {
            float v;
            return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        /// <summary>
        /// Always false here, whatever the name, unlike Unity, which reads the Input Manager's
        /// virtual buttons.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return false; }
        public static bool GetButton(string buttonName) { return false; }
        public static bool GetButtonUp(string buttonName) { return false; }

        // ---- driver side ------------------------------------------------------------------------------

        internal static void Press(KeyCode key)
        {
            // A press fills the down and up sets but never the held one, so GetKey and anyKey stay
            // false, unlike Unity, where a pressed key reads true.
            s_KeysDown.Add(key);
            s_KeysUp.Add(key);
        }

        internal static void SetMousePosition(Vector3 position) { s_MousePosition = position; }

        internal static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }

        /// <summary>Clears the one-frame presses after a frame has seen them.</summary>
        internal static void EndFrame()
        {
            s_KeysDown.Clear();
            s_KeysUp.Clear();
            s_Axes.Clear();
        }
    }
}
