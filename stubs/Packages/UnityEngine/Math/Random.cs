// Stand-in for Unity's Random: a seedable xorshift128 generator, with a fixed seed at start so runs repeat exactly.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private const int DefaultSeed = 0;
        private static uint s0, s1, s2, s3;

        static Random()
        {
            InitState(DefaultSeed);
            EngineLoop.Reset += () => InitState(DefaultSeed);
        }

        private static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        private static uint NextUInt()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        /// <summary>An int in [minInclusive, maxExclusive); min when both are equal; (max, min] when max is below min.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (maxExclusive > minInclusive)
            {
                uint span = (uint)(maxExclusive - minInclusive);
                return (int)(minInclusive + NextUInt() % span);
            }
            uint back = (uint)(minInclusive - maxExclusive);
            return (int)(minInclusive - NextUInt() % back);
        }

    }
}
