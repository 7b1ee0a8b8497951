/*
 * Observable collection that keeps a dictionary from each item's key, computed by the supplied
 * indexer delegate, to the item. The insert, remove, replace and clear hooks each update it, so
 * lookups by key stay in step with the list. Keys must be unique and must not change while the
 * item is stored, because removal recomputes the key from the item.
 */
namespace valtaZo.Sylar.Common
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class IndexedObservableCollection<TValue, TKey> : ObservableCollection<TValue>
    {
        private readonly Dictionary<TKey, TValue> _index = new Dictionary<TKey, TValue>();
        private readonly Func<TValue, TKey> _indexer;

        public IndexedObservableCollection(Func<TValue, TKey> indexer)
        {
            _indexer = indexer;
        }

        protected override void ClearItems()
        {
            _index.Clear();
            base.ClearItems();
        }

        protected override void InsertItem(int index, TValue value)
        {
            TKey key = _indexer.Invoke(value);
            // Dictionary.Add throws on a duplicate key before the base insert runs, so the list is
            // left unchanged.
            _index.Add(key, value);
            base.InsertItem(index, value);
        }

        protected override void RemoveItem(int index)
        {
            TValue value = this[index];
            TKey key = _indexer.Invoke(value);

            _index.Remove(key);
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, TValue value)
        {
            TValue oldValue = this[index];

            TKey oldKey = _indexer.Invoke(oldValue);
            _index.Remove(oldKey);

            TKey key = _indexer.Invoke(value);
            _index.Add(key, value);

            base.SetItem(index, value);
        }

        public TKey KeyOf(TValue value)
        {
            return _indexer.Invoke(value);
        }

        public bool TryGetItem(TKey key, out TValue value)
        {
            return _index.TryGetValue(key, out value);
        }

        public TValue GetItem(TKey key)
        {
            // A missing key throws KeyNotFoundException here and in Remove(TKey).
            return _index[key];
        }

        public bool ContainsKey(TKey key)
        {
            return _index.ContainsKey(key);
        }

        public void Remove(TKey key)
        {
            TValue value = _index[key];
            _index.Remove(key);
            // Remove(value) goes back through RemoveItem, which removes the already removed key
            // again with no effect.
            Remove(value);
        }
    }
}
