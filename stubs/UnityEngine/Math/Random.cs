// Stand-in for the engine's Random: Range(int) excludes max, Range(float) includes it; value,
// rotation and onUnitSphere. InitState seeds it (tests use it for repeatable draws).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        /// <summary>
        /// A seed repeats this stub's System.Random sequence, so the numbers differ from those
        /// Unity's own generator gives for the same seed.
        /// </summary>
        public static void InitState(int seed) { rng = new System.Random(seed); }

        public static float value { get { return (float)rng.Next(0, (1 << 24) + 1) / (1 << 24); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static int Range(int min, int max)
        {
            if (min == max)
                return min;
            return min < max ? min + rng.Next(max - min) : min - rng.Next(min - max);
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                Vector3 v;
                do
                    v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                while (v.sqrMagnitude > 1f || v.sqrMagnitude < 1E-06f);
                return v.normalized;
            }
        }

        public static Quaternion rotation
        {
            get
            {
                Quaternion q;
                do
                    q = new Quaternion(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                while (Quaternion.Dot(q, q) > 1f || Quaternion.Dot(q, q) < 1E-06f);
                return Quaternion.Normalize(q);
            }
        }
    }
}
