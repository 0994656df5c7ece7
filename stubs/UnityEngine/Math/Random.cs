/*
 * Engine stand-in: a seedable shared random source.
 */
namespace UnityEngine
{
    public static class Random
    {
        private const int k_FloatSteps = 1 << 24;

        private static System.Random s_generator = new System.Random();

        public static void InitState(int seed)
        {
            s_generator = new System.Random(seed);
        }

        // Uniform in [0, 1], both ends included.
        public static float value
        {
            get { return s_generator.Next(k_FloatSteps + 1) / (float)k_FloatSteps; }
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // max is excluded; with max below min the range (max, min] is used instead.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                return s_generator.Next(minInclusive, maxExclusive);
            }
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            return s_generator.Next(maxExclusive + 1, minInclusive + 1);
        }
    }
}
