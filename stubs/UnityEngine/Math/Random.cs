// Stand-in for UnityEngine's Random (Unity is not available here).
namespace UnityEngine
{
    // One seedable generator for the whole game.
    public static class Random
    {
        private static System.Random _rng = new System.Random();

        public static void InitState(int seed) { _rng = new System.Random(seed); }

        // A float in [0, 1], both ends included.
        public static float value => _rng.Next(0, 16777217) / 16777216f;

        // Float range: both ends included.
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;

        // Int range: max excluded; min when the range is empty; (max, min] when min > max.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive) return (int)(minInclusive + (long)(_rng.NextDouble() * ((long)maxExclusive - minInclusive)));
            return (int)(minInclusive - (long)(_rng.NextDouble() * ((long)minInclusive - maxExclusive)));
        }
    }
}
