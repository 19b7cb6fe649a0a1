// Stand-in for UnityEngine.Random (engine math).
using System;

namespace UnityEngine
{
    // Seedable random numbers on System.Random. Starts from a fixed seed so runs are repeatable;
    // InitState (or seed) restarts the sequence.
    public static class Random
    {
        private const int DefaultSeed = 0;

        private static int s_Seed = DefaultSeed;
        private static System.Random s_Rng = new System.Random(DefaultSeed);

        public static void InitState(int seed)
        {
            s_Seed = seed;
            s_Rng = new System.Random(seed);
        }

        public static int seed
        {
            get { return s_Seed; }
            set { InitState(value); }
        }

        // A float in [0, 1], both ends included.
        public static float value
        {
            get { return s_Rng.Next(0, 16777217) / 16777216f; }
        }

        // min inclusive, max exclusive; min == max gives min; min > max gives a value in (max, min].
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return (int)(min + s_Rng.NextInt64((long)max - min));
            }
            if (min > max)
            {
                return (int)(min - s_Rng.NextInt64((long)min - max));
            }
            return min;
        }

        // min and max both inclusive.
        public static float Range(float min, float max)
        {
            float t = value;
            return min + (max - min) * t;
        }
    }
}
