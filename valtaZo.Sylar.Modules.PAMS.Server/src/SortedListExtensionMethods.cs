using System;
using System.Collections.Generic;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public static class SortedListExtensionMethods
    {
        public static bool TryAdd<K, V>(this SortedList<K, V> sortedList, K key, V value)
        {
            if (sortedList.ContainsKey(key)){
                return false;
            }
            sortedList.Add(key, value);
            return true;
        }
        public static bool TryGetLastLessThanOrEqual<K,V>(this SortedList<K,V> sortedList, K key, out Int32 index, out V value) where K: IComparable
        {
            if (TryGetIndexOfLastLessThanOrEqual(sortedList, key, out index))
            {
                value = sortedList.Values[index];
                return true;
            }
            value = default(V);
            return false;
        }

		/// <summary>
		/// Get the index.
		/// Notice that if the list is empty, the function returns false and index == -1.
		/// If the first key is greater than the source, returns false and index == Count - 1 (the last key).
		/// </summary>
		public static bool TryGetIndexOfLastLessThanOrEqual<K, V>(this SortedList<K, V> sortedList, K key, out Int32 index) where K : IComparable
		{
			if (sortedList.Count < 1 || sortedList.Keys[0].CompareTo(key) > 0)
			{
				index = sortedList.Count - 1;
				return false;
			}
			Int32 lower = 0;
			Int32 higher = sortedList.Count;
			while (higher - lower > 1)
			{
				Int32 current = (lower + higher) / 2;
				if (sortedList.Keys[current].CompareTo(key) > 0)
				{
					higher = current;
				}
				else
				{
					lower = current;
				}
			}
			index = lower;
			return true;
		}
    }
}
