// Stand-in for Unity's Screen: the window's size and full-screen mode, as set by the game or the host.
namespace UnityEngine
{
    /// <summary>
    /// Only two of Unity's four modes exist here.
    /// </summary>
    public enum FullScreenMode
    {
        FullScreenWindow = 1,
        Windowed = 3,
    }

    public static class Screen
    {
        private const int DefaultWidth = 1920;
        private const int DefaultHeight = 1080;

        static Screen()
        {
            EngineLoop.Reset += () => Set(DefaultWidth, DefaultHeight, FullScreenMode.FullScreenWindow);
        }

        public static int width { get; private set; } = DefaultWidth;
        public static int height { get; private set; } = DefaultHeight;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;

        public static bool fullScreen
        {
            get => fullScreenMode != FullScreenMode.Windowed;
            set
            {
                if (value == fullScreen) return;
                fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
            }
        }

        /// <summary>
        /// Applies at once, whereas Unity applies a resolution change when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) =>
            Set(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);

        internal static void Set(int newWidth, int newHeight, FullScreenMode mode)
        {
            width = newWidth;
            height = newHeight;
            fullScreenMode = mode;
        }
    }
}
