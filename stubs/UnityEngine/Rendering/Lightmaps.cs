// Stand-in for UnityEngine.LightmapSettings and LightmapData: the lightmap list the code sets; there are no lightmaps.
using System;

namespace UnityEngine
{
    public sealed class LightmapData
    {
    }

    public sealed class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];

        internal static void Reset() { lightmaps = new LightmapData[0]; }
    }
}
