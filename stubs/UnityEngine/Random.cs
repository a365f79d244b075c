// Stand-in of the Unity engine (UnityEngine.Random): a seeded generator with Unity's ranges.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) { generator = new System.Random(seed); }

        public static float value => (float)generator.NextDouble();

        /// <summary>Min inclusive, max inclusive, as in Unity.</summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        /// <summary>Min inclusive, max exclusive; returns min when max is not above it, as in Unity.</summary>
        public static int Range(int minInclusive, int maxExclusive)
            => maxExclusive > minInclusive ? generator.Next(minInclusive, maxExclusive) : minInclusive;
    }
}
