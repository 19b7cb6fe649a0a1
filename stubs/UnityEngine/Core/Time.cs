// Stand-in for UnityEngine.Time: moved by the host's frame loop only.
namespace UnityEngine
{
    public static class Time
    {
        internal static bool inFixedStep;
        static float fixedStep = 0.02f;
        static float frameDelta;

        public static float time { get; internal set; }
        public static float deltaTime { get { return inFixedStep ? fixedStep : frameDelta; } internal set { frameDelta = value; } }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get { return fixedStep; } set { fixedStep = value; } }
        public static float fixedUnscaledDeltaTime { get { return fixedStep; } }
        /// <summary>
        /// This is the raw frame delta, unlike Unity, which smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return frameDelta; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static int frameCount { get; internal set; }
        internal static float levelLoadTime;

        internal static void Reset()
        {
            inFixedStep = false;
            fixedStep = 0.02f;
            frameDelta = 0f;
            time = unscaledTime = unscaledDeltaTime = fixedTime = realtimeSinceStartup = levelLoadTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
