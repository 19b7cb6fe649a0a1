// Stand-in for UnityEngine.LayerMask: a mask of layers, and the project's layer names (a small table the host sets).
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        static readonly string[] names = new string[32];

        int m_Mask;

        static LayerMask()
        {
            ResetNames();
        }

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask mask; mask.m_Mask = intVal; return mask; }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < 32 ? names[layer] : "";
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }

        /// <summary>Names a layer, as the project's tag and layer settings do (the host's part, through EngineHost).</summary>
        internal static void SetName(int layer, string layerName)
        {
            if (layer < 0 || layer >= 32) throw new ArgumentOutOfRangeException("layer");
            names[layer] = layerName ?? "";
        }

        internal static void ResetNames()
        {
            for (int i = 0; i < 32; i++) names[i] = i < builtIn.Length ? builtIn[i] : "";
        }
    }
}
