// Stand-in for the game engine (input): one pointer (mouse = one finger) and keys, set by the Host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get => position; set => position = value; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static bool s_wantPressed, s_pressed, s_wasPressed;
        static Vector2 s_wantPosition, s_position, s_lastPosition;
        static readonly HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>(), s_keys = new HashSet<KeyCode>(), s_lastKeys = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; }
        public static Vector3 mousePosition => new Vector3(s_position.x, s_position.y, 0f);
        public static bool GetMouseButton(int button) => button == 0 && s_pressed;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_pressed && !s_wasPressed;
        public static bool GetMouseButtonUp(int button) => button == 0 && !s_pressed && s_wasPressed;

        /// <summary>1 while the pointer is pressed and on the frame it is released (phase Ended).</summary>
        public static int touchCount => s_pressed || s_wasPressed ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
            TouchPhase phase = !s_pressed ? TouchPhase.Ended : !s_wasPressed ? TouchPhase.Began
                : s_position != s_lastPosition ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch
            {
                position = s_position, phase = phase, tapCount = 1, deltaTime = Time.unscaledDeltaTime,
                deltaPosition = s_wasPressed ? s_position - s_lastPosition : Vector2.zero,
            };
        }
        public static Touch[] touches => touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) };

        public static bool GetKey(KeyCode key) => s_keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_keys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_lastKeys.Contains(key) && !s_keys.Contains(key);
        public static bool anyKey => s_keys.Count > 0 || s_pressed;
        public static bool anyKeyDown => s_keys.Count > 0 || GetMouseButtonDown(0);

        internal static void SetPointer(bool pressed, Vector2 position) { s_wantPressed = pressed; s_wantPosition = position; }
        internal static void PressKey(KeyCode key) => s_pendingKeys.Add(key);

        internal static void BeginFrame()
        {
            s_wasPressed = s_pressed; s_lastPosition = s_position;
            s_pressed = s_wantPressed; s_position = s_wantPosition;
            s_lastKeys.Clear(); s_lastKeys.UnionWith(s_keys);
            s_keys.Clear(); s_keys.UnionWith(s_pendingKeys);
            s_pendingKeys.Clear();
        }

        internal static void Reset()
        {
            s_wantPressed = s_pressed = s_wasPressed = false;
            s_wantPosition = s_position = s_lastPosition = Vector2.zero;
            s_pendingKeys.Clear(); s_keys.Clear(); s_lastKeys.Clear();
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, End = 279,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }
}
