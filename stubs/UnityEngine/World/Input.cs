// Stand-in for UnityEngine's Input, Touch, TouchPhase, KeyCode and Screen (Unity is not available here): the
// host sets mouse, key, touch and screen state (Host.SetMouse/SetKey/SetTouches/SetScreen); Down/Up edges are
// worked out at the start of each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // what the host set
        internal static Vector3 hostMouse;
        internal static readonly bool[] hostButtons = new bool[3];
        internal static readonly HashSet<KeyCode> hostKeys = new HashSet<KeyCode>();
        internal static Touch[] hostTouches = new Touch[0];
        // what the current frame sees
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

        internal static void FrameStart()
        {
            for (int i = 0; i < 3; i++)
            {
                down[i] = hostButtons[i] && !held[i];
                up[i] = !hostButtons[i] && held[i];
                held[i] = hostButtons[i];
            }
            keysDown = new HashSet<KeyCode>(); keysUp = new HashSet<KeyCode>();
            foreach (var k in hostKeys) if (!keysHeld.Contains(k)) keysDown.Add(k);
            foreach (var k in keysHeld) if (!hostKeys.Contains(k)) keysUp.Add(k);
            keysHeld = new HashSet<KeyCode>(hostKeys);
        }

        internal static void ResetState()
        {
            hostMouse = Vector3.zero;
            for (int i = 0; i < 3; i++) hostButtons[i] = held[i] = down[i] = up[i] = false;
            hostKeys.Clear(); keysHeld.Clear(); keysDown.Clear(); keysUp.Clear();
            hostTouches = new Touch[0];
        }

        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported { get { return true; } }
        public static bool mousePresent { get { return true; } }
        public static Vector3 mousePosition { get { return hostMouse; } }
        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && held[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && down[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && up[button]; }

        public static int touchCount { get { return hostTouches.Length; } }
        public static Touch GetTouch(int index) { return hostTouches[index]; }
        public static Touch[] touches { get { return (Touch[])hostTouches.Clone(); } }

        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        public static bool anyKey { get { return keysHeld.Count > 0 || held[0] || held[1] || held[2]; } }
        public static bool anyKeyDown { get { return keysDown.Count > 0 || down[0] || down[1] || down[2]; } }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }

        public Touch(int fingerId, Vector2 position, TouchPhase phase) : this()
        {
            this.fingerId = fingerId; this.position = position; rawPosition = position; this.phase = phase; tapCount = 1;
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1334;
        public static int height { get; internal set; } = 750;
        public static float dpi { get; internal set; } = 160f;
    }

    // Unity's key numbers (a subset: the keys a game or a host would press).
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279,
        PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }
}
