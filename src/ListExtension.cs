using System.Collections.Generic;

namespace ListExtension
{
    public static class ListExtensions
    {
        /// <summary>
        /// Fisher-Yates shuffle in place, on Unity's random numbers.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T temp = list[i];
                list[i] = list[j];
                list[j] = temp;
            }
        }
    }
}
