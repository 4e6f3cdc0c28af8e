// Stand-in only: the host's part of the legacy Input manager, what the keyboard and the axis settings feed in.
using UnityEngine;

namespace StandIn
{
    public static partial class Host
    {
        /// <summary>Holds a key down; Input.GetKeyDown is true in the next frame only.</summary>
        public static void PressKey(KeyCode key) => Input.PressKey(key);

        /// <summary>Lets a key go, so that the next press counts again.</summary>
        public static void ReleaseKey(KeyCode key) => Input.ReleaseKey(key);

        /// <summary>Holds a named button of the Input manager down (Input.GetButton) until released.</summary>
        public static void PressButton(string buttonName) => Input.SetButton(buttonName, true);

        public static void ReleaseButton(string buttonName) => Input.SetButton(buttonName, false);

        /// <summary>Sets a named axis ("Horizontal", "Vertical", "Mouse X", ...) until set again.</summary>
        public static void SetAxis(string axisName, float value) => Input.SetAxis(axisName, value);
    }
}
