// Stand-in for Unity's Time: a clock that advances by a fixed step each frame, so that runs repeat exactly.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The real time one frame takes (the player runs at 60 frames a second).</summary>
        internal const double k_FrameStep = 1.0 / 60.0;

        internal static double s_Time;
        internal static double s_DeltaTime;
        internal static double s_UnscaledTime;
        internal static double s_FixedTime;
        internal static double s_LevelLoadTime;
        internal static int s_FrameCount;

        /// <summary>True while FixedUpdate and physics run: time and deltaTime then give the fixed step's values.</summary>
        internal static bool s_InFixedStep;

        private static float s_TimeScale = 1f;
        private static float s_FixedDeltaTime = 0.02f;

        static Time()
        {
            EngineLoop.Reset += Reset;
        }

        public static float time => (float)(s_InFixedStep ? s_FixedTime : s_Time);

        public static float deltaTime => s_InFixedStep ? s_FixedDeltaTime : (float)s_DeltaTime;

        public static float fixedDeltaTime => s_FixedDeltaTime;

        public static float timeScale
        {
            get => s_TimeScale;
            // This stub stores any value, while Unity rejects a time scale below 0 or above 100
            // with an error.
            set => s_TimeScale = value;
        }

        internal static void BeginFrame()
        {
            s_FrameCount++;
            s_UnscaledTime += k_FrameStep;
            s_DeltaTime = k_FrameStep * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        private static void Reset()
        {
            s_Time = s_DeltaTime = s_UnscaledTime = s_FixedTime = s_LevelLoadTime = 0;
            s_FrameCount = 0;
            s_InFixedStep = false;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
        }
    }
}
