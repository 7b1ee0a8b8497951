namespace valtaZo.Sylar.Common
{
    using System;
    using System.Collections.Generic;

    public static class IndexedObservableCollectionExtensionMethods
    {
        public static bool TryRemove<TValue, TKey>(this IndexedObservableCollection<TValue, TKey> collection, TKey key)
        {
            if (collection.ContainsKey(key))
            {
                collection.Remove(key);
                return true;
            }

            return false;
        }

        public static TValue GetOrNew<TValue, TKey>(this IndexedObservableCollection<TValue, TKey> collection, TKey key, Func<TKey, TValue> creator)
        {
            TValue value;

            if (!collection.TryGetItem(key, out value))
            {
                value = creator.Invoke(key);

                if (!collection.KeyOf(value).Equals(key))
                {
                    throw new InvalidOperationException("Key of value must match key");
                }

                collection.Add(value);
            }

            return value;
        }

        public static void ReplaceOrAdd<TValue, TKey>(this IndexedObservableCollection<TValue, TKey> collection, TValue value)
        {
            TKey key = collection.KeyOf(value);

            if (collection.ContainsKey(key))
            {
                collection.Remove(key);
            }

            collection.Add(value);
        }

        /// <summary>
        /// Adds the elements of the specified collection to the end of the <see cref="T:System.Collections.Generic.ICollection`1" />.
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="items">The collection whose elements should be added to the end of the <see cref="T:System.Collections.Generic.ICollection`1" />. The collection itself cannot be null, but it can contain elements that are null, if type <paramref name="T" /> is a reference type.</param>
        /// <typeparam name="T">The type of the elements in the collection.</typeparam>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }
    }
}
