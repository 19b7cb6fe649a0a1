// Stand-in for UnityEngine.SystemInfo: device facts the host or a test sets.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>
        /// These are settable fixed defaults here, but in Unity they are read-only and come from
        /// the real device.
        /// </summary>
        public static bool supportsImageEffects { get; set; } = true;
        public static int systemMemorySize { get; set; } = 2048;
        public static string graphicsDeviceVersion { get; set; } = "OpenGL ES 3.0";
        public static string deviceModel { get; set; } = "PC";

        internal static void Reset()
        {
            supportsImageEffects = true;
            systemMemorySize = 2048;
            graphicsDeviceVersion = "OpenGL ES 3.0";
            deviceModel = "PC";
        }
    }
}
