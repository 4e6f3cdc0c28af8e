// Stand-in for Unity's legacy Input manager: axes, buttons and keys as the host sets them.
// A key's "down" holds for the one frame that follows its press.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        private static readonly HashSet<string> s_Buttons = new HashSet<string>();
        private static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

        // Keys pressed since the last frame started, and those that count as pressed in this frame.
        private static HashSet<KeyCode> s_PendingDown = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

        static Input()
        {
            EngineLoop.FrameStarted += OnFrameStarted;
            EngineLoop.Reset += OnReset;
        }

        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float value) ? value : 0f;

        public static bool GetButton(string buttonName) => s_Buttons.Contains(buttonName);

        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);

        internal static void SetAxis(string axisName, float value) => s_Axes[axisName] = value;

        internal static void PressKey(KeyCode key)
        {
            if (s_Keys.Add(key)) s_PendingDown.Add(key);
        }

        internal static void ReleaseKey(KeyCode key) => s_Keys.Remove(key);

        internal static void SetButton(string buttonName, bool pressed)
        {
            if (pressed) s_Buttons.Add(buttonName);
            else s_Buttons.Remove(buttonName);
        }

        private static void OnFrameStarted()
        {
            s_Down = s_PendingDown;
            s_PendingDown = new HashSet<KeyCode>();
        }

        private static void OnReset()
        {
            s_Axes.Clear();
            s_Buttons.Clear();
            s_Keys.Clear();
            s_PendingDown.Clear();
            s_Down.Clear();
        }
    }
}
