// Stand-in for Unity's legacy Input manager: axes, buttons, keys and the mouse position as the host sets them.
// "Down" and "Up" hold for the one frame that follows the press or release.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        private static readonly HashSet<string> s_Buttons = new HashSet<string>();
        private static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

        // Presses and releases since the last frame started, and those that count as this frame's.
        private static HashSet<object> s_PendingDown = new HashSet<object>();
        private static HashSet<object> s_PendingUp = new HashSet<object>();
        private static HashSet<object> s_Down = new HashSet<object>();
        private static HashSet<object> s_Up = new HashSet<object>();

        static Input()
        {
            EngineLoop.FrameStarted += OnFrameStarted;
            EngineLoop.Reset += OnReset;
        }

        public static Vector3 mousePosition { get; internal set; }

        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float value) ? value : 0f;

        public static float GetAxisRaw(string axisName)
        {
            float value = GetAxis(axisName);
            return value > 0f ? 1f : value < 0f ? -1f : 0f;
        }

        public static bool GetButton(string buttonName) => s_Buttons.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => s_Down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => s_Up.Contains(buttonName);

        public static bool GetKey(KeyCode key) => s_Keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);

        internal static void SetAxis(string axisName, float value) => s_Axes[axisName] = value;

        internal static void Press(KeyCode key)
        {
            if (s_Keys.Add(key)) s_PendingDown.Add(key);
        }

        internal static void Release(KeyCode key)
        {
            if (s_Keys.Remove(key)) s_PendingUp.Add(key);
        }

        internal static void Press(string buttonName)
        {
            if (s_Buttons.Add(buttonName)) s_PendingDown.Add(buttonName);
        }

        internal static void Release(string buttonName)
        {
            if (s_Buttons.Remove(buttonName)) s_PendingUp.Add(buttonName);
        }

        private static void OnFrameStarted()
        {
            s_Down = s_PendingDown;
            s_Up = s_PendingUp;
            s_PendingDown = new HashSet<object>();
            s_PendingUp = new HashSet<object>();
        }

        private static void OnReset()
        {
            s_Axes.Clear();
            s_Buttons.Clear();
            s_Keys.Clear();
            s_PendingDown.Clear();
            s_PendingUp.Clear();
            s_Down.Clear();
            s_Up.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
