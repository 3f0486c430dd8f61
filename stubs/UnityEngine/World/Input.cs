// Stand-in for UnityEngine's Input, Touch, KeyCode and Screen (Unity is not available here): the host sets
// mouse and key state (Host.SetMouse/SetKey); Down/Up edges are worked out at the start of each frame.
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

        public static Vector3 mousePosition { get { return hostMouse; } }
        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && held[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && down[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && up[button]; }

        public static int touchCount { get { return hostTouches.Length; } }
        public static Touch GetTouch(int index) { return hostTouches[index]; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen starts at fixed values of 1334 by 750 pixels at 160 dpi, and World.ResetAll sets
        /// them back to those values; Unity instead reports the real display or window.
        /// </summary>
        public static int width { get; internal set; } = 1334;
        public static int height { get; internal set; } = 750;
        public static float dpi { get; internal set; } = 160f;
    }

    public enum KeyCode { Escape = 27 }
}
