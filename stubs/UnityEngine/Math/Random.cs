// Stand-in for UnityEngine.Random (Unity is not available here): Unity's random helpers over a System.Random that
// InitState / seed reseed, so a test can make the game's random choices repeatable.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_rng = new System.Random(Environment.TickCount);

        public static void InitState(int seed) { s_rng = new System.Random(seed); }

        [Obsolete("Deprecated. Use InitState() function or Random.state property instead.")]
        public static int seed { set => InitState(value); }

        // 0..1 inclusive of both ends, as in Unity.
        public static float value => (float)(s_rng.Next(0, 0x1000001) / (double)0x1000000);

        // Float overload: min..max, both inclusive.
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        // Int overload: max is exclusive; equal bounds give min; reversed bounds give a value in (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive) return s_rng.Next(minInclusive, maxExclusive);
            return minInclusive - s_rng.Next(0, minInclusive - maxExclusive);
        }
    }
}
