// Stand-in for UnityEngine.Random (Unity engine, not available here): the members the game's scripts use.
namespace UnityEngine
{
    // Static random numbers from one shared generator, seeded alike on every start so that a run
    // of the host repeats itself (the stand-in is deterministic).
    public static class Random
    {
        private const int Steps = 1 << 24;
        private static readonly System.Random s_Generator = new System.Random(0);

        // A float in [0, 1], both ends included.
        public static float value
        {
            get { return s_Generator.Next(0, Steps + 1) / (float)Steps; }
        }

        // A float between min and max, both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // An int from min up to but not including max; min when they are equal; from max + 1 up to min when max < min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                return (int)(minInclusive + s_Generator.NextInt64((long)maxExclusive - minInclusive));
            }
            if (minInclusive > maxExclusive)
            {
                return (int)(minInclusive - s_Generator.NextInt64((long)minInclusive - maxExclusive));
            }
            return minInclusive;
        }
    }
}
