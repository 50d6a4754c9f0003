// Stand-in for Unity's UnityEngine.Random (engine not available here).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Rng = new System.Random();

        /// A random int in [min, max); min when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return s_Rng.Next(min, max);
        }

        /// A random float in [min, max] (both ends inclusive).
        public static float Range(float min, float max)
        {
            return min + (float)s_Rng.NextDouble() * (max - min);
        }

        public static float value { get { return (float)s_Rng.NextDouble(); } }

    }
}
