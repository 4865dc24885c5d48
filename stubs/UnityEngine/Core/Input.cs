// Stand-in for UnityEngine.Input (Unity is not available here): the host sets touches, mouse and keys for the next frame.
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
        public int tapCount { get; set; }
        public float deltaTime { get; set; }
    }

    public enum KeyCode { None, Escape, Space, Return, Mouse0, Mouse1 }

    public static class Input
    {
        private static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        private static readonly HashSet<int> ButtonsDown = new HashSet<int>();
        private static readonly HashSet<int> ButtonsHeld = new HashSet<int>();
        private static readonly HashSet<int> ButtonsUp = new HashSet<int>();
        private static float _scroll;

        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount => touches.Length;
        /// <summary>
        /// The host can set this here, whereas in Unity mousePosition is read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static bool touchSupported => true;
        public static bool multiTouchEnabled { get; set; } = true;

        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => ButtonsDown.Contains(button);
        public static bool GetMouseButton(int button) => ButtonsHeld.Contains(button);
        public static bool GetMouseButtonUp(int button) => ButtonsUp.Contains(button);
        /// <summary>
        /// Any other axis name reads 0 here, whereas Unity throws for an axis that is not set up in
        /// its Input Manager.
        /// </summary>
        public static float GetAxis(string axis) => axis == "Mouse ScrollWheel" ? _scroll : 0f;

        // The host's side: what the device reports during the next frame.
        // As Unity simulates the mouse with touches, the first finger also moves the mouse pointer.
        public static void SetTouches(params Touch[] value)
        {
            touches = value;
            if (value.Length > 0) mousePosition = value[0].position;
        }
        public static void PressKey(KeyCode key) => KeysDown.Add(key);
        public static void Scroll(float amount) => _scroll = amount;

        public static void SetMouseButton(int button, bool down, bool held, bool up)
        {
            if (down) ButtonsDown.Add(button);
            if (held) ButtonsHeld.Add(button);
            if (up) ButtonsUp.Add(button);
        }

        internal static void Clear()
        {
            touches = new Touch[0];
            KeysDown.Clear();
            ButtonsDown.Clear();
            ButtonsHeld.Clear();
            ButtonsUp.Clear();
            _scroll = 0f;
        }
    }
}
