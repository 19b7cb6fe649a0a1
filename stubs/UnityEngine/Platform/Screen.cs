// Stand-in for UnityEngine.Screen, ScreenOrientation and SleepTimeout: a screen whose size and settings the host sets.
using System;

namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        Landscape = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>A 1280x720 landscape screen unless the host sets another size.</summary>
    public static class Screen
    {
        public const int DefaultWidth = 1280;
        public const int DefaultHeight = 720;
        public const float DefaultDpi = 160f;

        /// <summary>
        /// Width, height and dpi can be set here, but in Unity they are read-only and the size
        /// changes only through SetResolution.
        /// </summary>
        public static int width { get; set; } = DefaultWidth;
        public static int height { get; set; } = DefaultHeight;
        public static float dpi { get; set; } = DefaultDpi;
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            // This stub ignores preferredRefreshRate, whereas Unity requests that refresh rate.
            SetResolution(width, height, fullscreen);
        }

        internal static void Reset()
        {
            width = DefaultWidth;
            height = DefaultHeight;
            dpi = DefaultDpi;
            fullScreen = true;
            orientation = ScreenOrientation.LandscapeLeft;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }
}
