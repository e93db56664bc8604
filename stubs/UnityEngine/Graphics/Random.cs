// Stand-in for UnityEngine.Random: the engine's global random source.
using System;

namespace UnityEngine
{
    /// <summary>Global pseudo-random numbers (Unity's Random).</summary>
    public static class Random
    {
        static readonly System.Random s_Rng = new System.Random();
        static readonly object s_Lock = new object();

        /// <summary>Integer from min (inclusive) to max (exclusive); min when the range is empty.</summary>
        public static int Range(int min, int max)
        {
            if (max <= min)
                return min;
            lock (s_Lock)
                return s_Rng.Next(min, max);
        }

        /// <summary>Float from min to max, both inclusive.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>Float from 0 to 1, both inclusive.</summary>
        public static float value
        {
            get
            {
                lock (s_Lock)
                    return (float)(s_Rng.Next(0, 16777217) / 16777216.0);
            }
        }
    }
}
