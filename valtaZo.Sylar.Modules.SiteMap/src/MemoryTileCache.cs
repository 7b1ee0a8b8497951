/*
 * A string-keyed in-memory cache, safe for concurrent use, that evicts entries by age: every read
 * resets an entry's age to zero. Each Reduce call drops the entries older than MaximumAge and ages
 * the rest by one.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;

namespace valtaZo.Sylar.Modules.SiteMap
{
    public class MemoryTileCache<T> where T : class
    {
        private uint maximumAge;

        private class CachedElement
        {
            public int Age;
            public T Obj;
        }

        private ConcurrentDictionary<string, CachedElement> tileDictionary = new ConcurrentDictionary<string, CachedElement>();

        public T Get(string key)
        {
            // Throws if the key is absent; use TryGet when the key may be missing.
            CachedElement e = tileDictionary[key];
            Interlocked.Exchange(ref e.Age, 0);
            return e.Obj;
        }

        public bool TryGet(string key, out T obj)
        {
            CachedElement e;
            if (tileDictionary.TryGetValue(key, out e))
            {
                Interlocked.Exchange(ref e.Age, 0);
                obj = e.Obj;
                return true;
            }
            obj = null;
            return false;
        }

        public void Reduce()
        {
            // With MaximumAge 2, an entry that is never read again survives three Reduce calls,
            // reaching age 3, and is removed on the fourth.
            foreach (string key in tileDictionary.Where(p => p.Value.Age > MaximumAge).Select(p => p.Key).ToList())
            {
                CachedElement e;
                tileDictionary.TryRemove(key, out e);
            }

            foreach (var p in tileDictionary)
                Interlocked.Increment(ref p.Value.Age);
        }

        public bool Contains(string key)
        {
            return tileDictionary.ContainsKey(key);
        }

        public bool TryInsert(string key, T obj)
        {
            // An existing key is never overwritten; the call returns false and the old entry is
            // kept.
            return tileDictionary.TryAdd(key, new CachedElement { Obj = obj, Age = 0 });
        }

        public int BufferSize
        {
            get { return tileDictionary.Count; }
        }

        public uint MaximumAge
        {
            get
            {
                return maximumAge;
            }

            set
            {
                maximumAge = value;
                // Setting the limit evicts at once, and that also ages every surviving entry.
                Reduce();
            }
        }
    }
}
