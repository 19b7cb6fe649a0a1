// Stand-in for UnityEngine.QualitySettings: the named quality levels and the current one.
using System;

namespace UnityEngine
{
    public static class QualitySettings
    {
        static readonly string[] defaultNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        const int defaultLevel = 3;

        static string[] levelNames = (string[])defaultNames.Clone();
        static int level = defaultLevel;

        /// <summary>The level names (the engine's default six unless the host sets the project's own).</summary>
        public static string[] names
        {
            get { return (string[])levelNames.Clone(); }
            set
            {
                levelNames = value == null ? new string[0] : (string[])value.Clone();
                level = Mathf.Clamp(level, 0, Math.Max(0, levelNames.Length - 1));
            }
        }

        public static int GetQualityLevel() { return level; }

        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = Mathf.Clamp(index, 0, Math.Max(0, levelNames.Length - 1));
        }

        internal static void Reset()
        {
            levelNames = (string[])defaultNames.Clone();
            level = defaultLevel;
        }
    }
}
