// Stand-in for Unity's UnityEngine.Random, written for this project.
using System;

namespace UnityEngine
{
    // A xorshift128 generator like Unity's; InitState(seed) makes the sequence repeatable.
    public static class Random
    {
        static uint s0, s1, s2, s3;

        static Random()
        {
            InitState(Environment.TickCount);
        }

        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // In [0, 1], both ends included.
        public static float value
        {
            get { return (Next() & 0x007FFFFFu) * (1.0f / 8388607.0f); }
        }

        // In [min, max], both ends included.
        public static float Range(float min, float max)
        {
            float t = value;
            return t * max + (1f - t) * min;
        }

        // In [min, max): max is never returned unless min == max. With min > max, in (max, min].
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                uint dif = (uint)(max - min);
                return (int)(min + (Next() % dif));
            }
            if (min > max)
            {
                uint dif = (uint)(min - max);
                return (int)(min - (Next() % dif));
            }
            return min;
        }
    }
}
