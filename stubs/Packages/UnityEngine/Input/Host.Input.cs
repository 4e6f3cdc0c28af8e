// Stand-in only: the host's part of the legacy Input manager, what the keyboard and the axis settings feed in.
using UnityEngine;

namespace StandIn
{
    public static partial class Host
    {
        /// <summary>Holds a key down until the host's reset; Input.GetKeyDown is true in the next frame only.</summary>
        public static void PressKey(KeyCode key) => Input.PressKey(key);

        /// <summary>Sets a named axis ("Horizontal", "Vertical", "Mouse X", ...) until set again.</summary>
        public static void SetAxis(string axisName, float value) => Input.SetAxis(axisName, value);
    }
}
