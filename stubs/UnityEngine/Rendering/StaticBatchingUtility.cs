// Stand-in for UnityEngine.StaticBatchingUtility: combining meshes for drawing changes nothing here.
using System;

namespace UnityEngine
{
    public sealed class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot) { }
    }
}
