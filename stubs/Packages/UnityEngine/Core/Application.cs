// Stand-in for Unity's Application: the player's version, paths, frame rate setting and quitting.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The version set in the player settings (the host may change it).</summary>
        internal static string s_Version = "1.0";

        internal static string s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "Energy Boat Challenge");

        /// <summary>Set by Quit: the player stops running frames.</summary>
        internal static bool s_QuitRequested;

        public static string version => s_Version;

        public static bool isPlaying => true;

        /// <summary>The desktop player of the operating system the program runs on.</summary>
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
            : RuntimePlatform.LinuxPlayer;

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
