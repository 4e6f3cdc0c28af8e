// Stand-in for Unity's Application: the player's version and platform, paths, frame rate setting and quitting.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The version set in the player settings (the host may change it).</summary>
        internal static string s_Version = "1.0";

        internal static string s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "Energy Boat Challenge");

        /// <summary>The platform of the player (the host may change it); null: the desktop player of the operating system.</summary>
        internal static RuntimePlatform? s_Platform;

        /// <summary>Set by Quit: the player stops running frames.</summary>
        internal static bool s_QuitRequested;

        public static string version => s_Version;

        /// <summary>
        /// Always true here, while Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;

        /// <summary>The platform the host set, else the desktop player of the operating system the program runs on.</summary>
        public static RuntimePlatform platform => s_Platform ?? (OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
            : RuntimePlatform.LinuxPlayer);

        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
        }

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static string consoleLogPath => Path.Combine(persistentDataPath, "Player.log");

        public static void Quit()
        {
            s_QuitRequested = true;
        }
    }
}
