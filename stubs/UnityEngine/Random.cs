// Stand-in for the Unity engine (UnityEngine.Random): seeded, so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        static int sSeed = 12345;
        static System.Random sRandom = new System.Random(sSeed);

        public static int seed
        {
            get { return sSeed; }
            set { sSeed = value; sRandom = new System.Random(value); }
        }

        public static float value { get { return (float)sRandom.NextDouble(); } }

        /// <summary>A float between min and max, both inclusive.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>An int from min (inclusive) toward max (exclusive), also when max is below min.</summary>
        public static int Range(int min, int max)
        {
            if (max == min) return min;
            return max > min ? sRandom.Next(min, max) : min - sRandom.Next(0, min - max);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0f, 2f * Mathf.PI);
                float r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r);
            }
        }

        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
    }
}
