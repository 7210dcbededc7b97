// Stand-in for Unity's UnityEngine.Random: plain math, no engine.
namespace UnityEngine
{
    // Seeded System.Random so runs repeat; assign seed to restart the sequence.
    public sealed class Random
    {
        const int DefaultSeed = 12345;
        static int s_seed = DefaultSeed;
        static System.Random s_rng = new System.Random(DefaultSeed);
        static readonly object s_lock = new object();

        Random() { }

        public static int seed
        {
            get { return s_seed; }
            set { lock (s_lock) { s_seed = value; s_rng = new System.Random(value); } }
        }

        static double NextDouble() { lock (s_lock) return s_rng.NextDouble(); }
        static int NextInt(int maxExclusive) { lock (s_lock) return s_rng.Next(maxExclusive); }

        public static float value { get { return (float)NextDouble(); } }

        // Inclusive float range.
        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)NextDouble();
        }

        // Integer range with exclusive max; if max < min the range runs downward (min inclusive, max exclusive).
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return min + NextInt(max - min);
            return min - NextInt(min - max);
        }
    }
}
