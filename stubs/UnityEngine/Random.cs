// Stand-in for Unity's Random (UnityEngine): pseudo-random numbers, vectors and rotations.
namespace UnityEngine
{
    public sealed class Random
    {
        /// <summary>
        /// Seeded once by System.Random; unlike Unity, this stub has no InitState or state, so the
        /// sequence cannot be reseeded or restored.
        /// </summary>
        static System.Random s_Rng = new System.Random();

        // 0..1 inclusive, as Unity's.
        public static float value { get { return s_Rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }
        // max is exclusive; min is returned when max == min.
        public static int Range(int min, int max)
        {
            if (min < max) return (int)(min + (long)(s_Rng.NextDouble() * ((long)max - min)));
            if (min > max) return (int)(min - (long)(s_Rng.NextDouble() * ((long)min - max)));
            return min;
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
                    if (v.sqrMagnitude > 1e-6f) return v.normalized;
                }
            }
        }
        public static Quaternion rotation
        {
            get
            {
                while (true)
                {
                    Quaternion q = new Quaternion(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    float d = Quaternion.Dot(q, q);
                    if (d > 1e-6f && d <= 1f) return q.normalized;
                }
            }
        }
    }
}
