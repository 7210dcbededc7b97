// Stand-in for Unity's UnityEngine.Random: plain math, no engine.
using System;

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

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = insideUnitSphere;
                    float m = v.sqrMagnitude;
                    if (m > 1e-4f) return v / (float)Math.Sqrt(m);
                }
            }
        }

        // Uniformly distributed rotation.
        public static Quaternion rotation
        {
            get
            {
                double u1 = NextDouble(), u2 = NextDouble() * 2 * Math.PI, u3 = NextDouble() * 2 * Math.PI;
                double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }

        public static Quaternion rotationUniform { get { return rotation; } }
    }
}
