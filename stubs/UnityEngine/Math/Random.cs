// Stand-in for Unity's Random static class.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random s_Random = new System.Random();

        /// <summary>Integer in [min, max); min when equal; in (max, min] when min &gt; max, as Unity.</summary>
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return (int)(min + s_Random.NextInt64((long)max - min));
            }
            if (min > max)
            {
                return (int)(min - s_Random.NextInt64((long)min - max));
            }
            return min;
        }
    }
}
