// Stand-in only: the host's part of the legacy Input manager, what the keyboard, mouse and axis settings feed in.
using UnityEngine;

namespace StandIn
{
    public static partial class Host
    {
        /// <summary>Holds a key down; GetKeyDown is true in the next frame only.</summary>
        public static void PressKey(KeyCode key) => Input.Press(key);

        /// <summary>Lets a key go; GetKeyUp is true in the next frame only.</summary>
        public static void ReleaseKey(KeyCode key) => Input.Release(key);

        /// <summary>Holds a named button of the Input manager down (GetButton, GetButtonDown).</summary>
        public static void PressButton(string buttonName) => Input.Press(buttonName);

        public static void ReleaseButton(string buttonName) => Input.Release(buttonName);

        /// <summary>Sets a named axis ("Horizontal", "Vertical", "Mouse X", ...) until set again.</summary>
        public static void SetAxis(string axisName, float value) => Input.SetAxis(axisName, value);

        /// <summary>Moves the mouse to a point in pixels from the screen's bottom left.</summary>
        public static void SetMousePosition(Vector2 position) => Input.mousePosition = position;
    }
}
