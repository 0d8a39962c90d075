// Stand-in for the game engine (input): one pointer (mouse = one finger) and keys, set by the Host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        /// <summary>
        /// Only position exists here. Unity's Touch also carries phase, finger id and delta.
        /// </summary>
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        static bool s_wantPressed, s_pressed, s_wasPressed;
        static Vector2 s_wantPosition, s_position;
        static readonly HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>(), s_keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition => new Vector3(s_position.x, s_position.y, 0f);
        /// <summary>
        /// Only the left button (0) can read true here. Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && s_pressed;

        /// <summary>1 while the pointer is pressed and on the frame it is released.</summary>
        public static int touchCount => s_pressed || s_wasPressed ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
            return new Touch { position = s_position };
        }

        public static bool GetKeyDown(KeyCode key) => s_keys.Contains(key);

        internal static void SetPointer(bool pressed, Vector2 position) { s_wantPressed = pressed; s_wantPosition = position; }
        internal static void PressKey(KeyCode key) => s_pendingKeys.Add(key);

        internal static void BeginFrame()
        {
            s_wasPressed = s_pressed;
            s_pressed = s_wantPressed; s_position = s_wantPosition;
            s_keys.Clear(); s_keys.UnionWith(s_pendingKeys);
            s_pendingKeys.Clear();
        }

        internal static void Reset()
        {
            s_wantPressed = s_pressed = s_wasPressed = false;
            s_wantPosition = s_position = Vector2.zero;
            s_pendingKeys.Clear(); s_keys.Clear();
        }
    }

    public enum KeyCode
    {
        Escape = 27,
    }
}
