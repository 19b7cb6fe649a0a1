// Stand-in helper (no Unity counterpart): clears the static state of the rendering and audio stand-ins, for EngineHost.Reset.
using System;

namespace UnityEngine
{
    internal static class RenderingState
    {
        internal static void Reset()
        {
            AudioListener.Reset();
            Gizmos.Reset();
            LightmapSettings.Reset();
            GUI.BeginFrame();
        }
    }
}
