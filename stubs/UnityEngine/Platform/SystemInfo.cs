// Stand-in for UnityEngine.SystemInfo: device facts the host or a test sets.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static bool supportsImageEffects { get; set; } = true;

        internal static void Reset()
        {
            supportsImageEffects = true;
        }
    }
}
