// Stand-in of Unity's Random: System.Random based and seedable.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Random = new System.Random();

        public static void InitState(int seed) { s_Random = new System.Random(seed); }

        /// <summary>Float in [0, 1] inclusive.</summary>
        public static float value { get { return (float)(s_Random.Next(0, 16777217) / 16777216.0); } }

        /// <summary>Int in [min, max) (min when max &lt;= min).</summary>
        public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }

        /// <summary>Float in [min, max] inclusive.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }
}
