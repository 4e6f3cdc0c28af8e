// Stand-in only: the host's part for the Input System (keyboard keys and touches), applied at the start of the next frame.
using UnityEngine;
using UnityEngine.InputSystem;
using TouchState = UnityEngine.InputSystem.EnhancedTouch.Touch;

namespace StandIn
{
    public static partial class Host
    {
        /// <summary>Holds down a key by its Input System control name, as in "&lt;Keyboard&gt;/w" ("w", "space", "upArrow").</summary>
        public static void PressInputKey(string keyName) => InputSystemState.Queue(() => InputSystemState.SetKey(keyName, true));

        public static void ReleaseInputKey(string keyName) => InputSystemState.Queue(() => InputSystemState.SetKey(keyName, false));

        /// <summary>A finger touches the screen at a position in pixels; touchId names the finger until TouchUp.</summary>
        public static void TouchDown(int touchId, Vector2 screenPosition) => InputSystemState.Queue(() => TouchState.Down(touchId, screenPosition));

        public static void TouchMove(int touchId, Vector2 screenPosition) => InputSystemState.Queue(() => TouchState.Move(touchId, screenPosition));

        public static void TouchUp(int touchId) => InputSystemState.Queue(() => TouchState.Up(touchId));
    }
}
