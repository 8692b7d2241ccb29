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
            set
            {
                currentSeed = value;
                rng = new System.Random(value);
            }
        }

        /// <summary>
        /// Excludes max; Unity's float Range includes it.
        /// </summary>
        public static float Range(float min, float max) { return min + (max - min) * (float)rng.NextDouble(); }

        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

        public static float RandomRange(float min, float max) { return Range(min, max); }

        public static int RandomRange(int min, int max) { return Range(min, max); }
    }
}
