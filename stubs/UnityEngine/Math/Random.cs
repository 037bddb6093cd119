// Stand-in for UnityEngine.Random (Unity engine, not in the repo): a seeded xorshift128 generator with Unity's Range rules
// (int max exclusive, float max inclusive). Starts from a fixed seed so runs are repeatable; InitState(seed) re-seeds.
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State
        {
            internal uint s0, s1, s2, s3;
        }

        public const int DefaultSeed = 0;

        static State s_state = Seeded(DefaultSeed);

        static State Seeded(int seed)
        {
            // Same seeding scheme as a Mersenne-style init: each word derived from the previous one.
            State st;
            st.s0 = (uint)seed;
            st.s1 = st.s0 * 1812433253u + 1u;
            st.s2 = st.s1 * 1812433253u + 1u;
            st.s3 = st.s2 * 1812433253u + 1u;
            return st;
        }

        public static void InitState(int seed) { s_state = Seeded(seed); }

        static uint NextUInt()
        {
            uint t = s_state.s0 ^ (s_state.s0 << 11);
            s_state.s0 = s_state.s1;
            s_state.s1 = s_state.s2;
            s_state.s2 = s_state.s3;
            s_state.s3 = s_state.s3 ^ (s_state.s3 >> 19) ^ t ^ (t >> 8);
            return s_state.s3;
        }

        // Uniform in [0, 1] inclusive, as Unity's Random.value.
        public static float value => (NextUInt() & 0x7FFFFFu) / (float)0x7FFFFFu;

        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive)
            {
                uint span = (uint)(maxExclusive - minInclusive);
                return minInclusive + (int)(NextUInt() % span);
            }
            else
            {
                uint span = (uint)(minInclusive - maxExclusive);
                return minInclusive - (int)(NextUInt() % span);
            }
        }
    }
}
