// Stand-in for Unity's UnityEngine.Random (seedable).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);
        static int currentSeed;

        public static int seed
        {
            get { return currentSeed; }
            set { InitState(value); }
        }

        public static void InitState(int seed)
        {
            currentSeed = seed;
            rng = new System.Random(seed);
        }

        public static float value { get { return (float)rng.NextDouble(); } }

        public static float Range(float min, float max) { return min + (max - min) * (float)rng.NextDouble(); }

        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

        public static float RandomRange(float min, float max) { return Range(min, max); }

        public static int RandomRange(int min, int max) { return Range(min, max); }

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
                    if (v.sqrMagnitude > 1E-06f) return v.normalized;
                }
            }
        }

        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
    }
}
