// Stand-in for the Unity engine (the host, not rebuilt): random numbers.
namespace UnityEngine {
    public static class Random {

        private static readonly System.Random random = new System.Random();

        public static float Range(float minInclusive, float maxInclusive) {
            return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        }

        public static int Range(int minInclusive, int maxExclusive) {
            return random.Next(minInclusive, maxExclusive);
        }
    }
}
