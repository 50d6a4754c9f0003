// Stand-in for Unity's UnityEngine.Input (engine not available here); the player sets its state.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static Vector3 s_MousePosition;
        private static readonly bool[] s_Held = new bool[3];
        private static readonly bool[] s_Down = new bool[3];
        private static readonly bool[] s_Up = new bool[3];
        private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        public static int touchCount { get { return 0; } }

        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetMouseButton(int button) { return Valid(button) && s_Held[button]; }
        public static bool GetMouseButtonDown(int button) { return Valid(button) && s_Down[button]; }
        public static bool GetMouseButtonUp(int button) { return Valid(button) && s_Up[button]; }

        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

        private static bool Valid(int button) { return button >= 0 && button < s_Held.Length; }

        // ---- engine-internal: set by the player ----

        public static void SetMousePosition(Vector3 position) { s_MousePosition = position; }

        /// A change of state makes GetMouseButtonDown/Up true until the end of the next Engine.Step.
        public static void SetMouseButton(int button, bool pressed)
        {
            if (!Valid(button) || s_Held[button] == pressed) return;
            s_Held[button] = pressed;
            if (pressed) s_Down[button] = true;
            else s_Up[button] = true;
        }

        /// GetKeyDown(key) is true until the end of the next Engine.Step.
        public static void PressKey(KeyCode key) { s_KeysDown.Add(key); }

        internal static void EndFrame()
        {
            for (int i = 0; i < s_Down.Length; i++) { s_Down[i] = false; s_Up[i] = false; }
            s_KeysDown.Clear();
        }

        internal static void ResetAll()
        {
            EndFrame();
            for (int i = 0; i < s_Held.Length; i++) s_Held[i] = false;
            s_MousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }
    }
}
