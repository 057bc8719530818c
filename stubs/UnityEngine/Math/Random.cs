// Stand-in for UnityEngine.Random (Unity engine): seeded pseudo-random numbers (xorshift128).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Random also has state, insideUnitSphere, onUnitSphere, insideUnitCircle and
    /// rotation; only these members exist here.
    /// </summary>
    public static class Random
    {
        static uint s0, s1, s2, s3;

        static Random() { InitState(Environment.TickCount); }

        public static void InitState(int seed)
        {
            uint z = (uint)seed;
            uint Next() { z = z * 1812433253u + 1u; uint v = z; v ^= v >> 16; v *= 0x45d9f3bu; v ^= v >> 16; return v; }
            s0 = Next(); s1 = Next(); s2 = Next(); s3 = Next();
            if ((s0 | s1 | s2 | s3) == 0) s0 = 1;
        }

        static uint NextUInt()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // Uniform in [0, 1] inclusive.
        public static float value => (float)(NextUInt() / (double)uint.MaxValue);

        public static float Range(float min, float max) => min + (max - min) * value;
        // Max exclusive; equal bounds give min.
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (max < min) return max + 1 + (int)(NextUInt() % (uint)(min - max));
            return min + (int)(NextUInt() % (uint)(max - min));
        }
    }
}
