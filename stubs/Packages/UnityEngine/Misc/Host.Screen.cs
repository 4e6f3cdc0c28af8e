// Stand-in only: the host's part of the Screen, the size of the player's window or monitor.
using UnityEngine;

namespace StandIn
{
    public static partial class Host
    {
        /// <summary>Sets the window's size in pixels and whether it fills the screen.</summary>
        public static void SetScreen(int width, int height, bool fullScreen) =>
            Screen.Set(width, height, fullScreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
    }
}
