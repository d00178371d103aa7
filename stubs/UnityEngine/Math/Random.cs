// Stand-in for the Unity engine (UnityEngine): Random, a seedable pseudo random source.
namespace UnityEngine
{
    public static class Random
    {
        static int seedValue = 0;
        static System.Random rnd = new System.Random(0);

        // Setting the seed restarts the sequence.
        public static int seed
        {
            get { return seedValue; }
            set { seedValue = value; rnd = new System.Random(value); }
        }

        // min..max, both inclusive (up to float rounding).
        public static float Range(float min, float max) { return min + (max - min) * (float)rnd.NextDouble(); }

        // min..max-1; min when max <= min.
        public static int Range(int min, int max) { return max <= min ? min : rnd.Next(min, max); }
    }
}
