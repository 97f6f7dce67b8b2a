/*
 * Fixed-size key-value cache that evicts the least recently used entry. A list orders keys from
 * oldest to most recent use. Cache and a successful TryGet move a key to the end. Evacuate then
 * removes keys from the front until the count fits, raising EntryRemovedFromCache for each entry
 * it drops.
 */
using System;
using System.Collections.Generic;
using MideRel.Extensions;

namespace BoardKings.Utils.Cache
{
    public class MemoryCache<K, T>
    {
        public event Action<K, T> EntryRemovedFromCache;

        /**
         * Maximum number of entries in the cache.
         */
        public readonly int MaxCacheEntries;

        private readonly List<K> _evacuationQueue = new List<K>();
        private readonly Dictionary<K, T> _cacheTable = new Dictionary<K, T>();

        public int EntryCount
        {
            get { return _cacheTable.Count; }
        }

        public MemoryCache(int maxCacheEntries)
        {
            MaxCacheEntries = maxCacheEntries;
        }

        /**
         * Adds an item to the cache.
         */
        public void Cache(K key, T item)
        {
            if (IsCached(key))
            {
                // Removing the key first keeps it in the list only once, so caching it again
                // refreshes both its value and its recency.
                _evacuationQueue.Remove(key);
            }

            _cacheTable[key] = item;
            _evacuationQueue.Add(key);

            Evacuate();
        }

        public bool TryGet(K key, out T item)
        {
            var retVal = _cacheTable.TryGetValue(key, out item);
            if (retVal)
            {
                // We set this as recently accessed
                _evacuationQueue.Remove(key);
                _evacuationQueue.Add(key);
            }
            return retVal;
        }

        public bool IsCached(K key)
        {
            return _cacheTable.ContainsKey(key);
        }

        /// <summary>
        /// Uncache and Clear drop entries without raising EntryRemovedFromCache.
        /// </summary>
        public void Uncache(K key)
        {
            _cacheTable.Remove(key);
            _evacuationQueue.Remove(key);
        }

        /**
         * Clears out the entire cache.
         */
        public void Clear()
        {
            _cacheTable.Clear();
            _evacuationQueue.Clear();
        }

        protected void Evacuate()
        {
            // With a limit of 2: cache A, then B, read A, then cache C, and B is evicted. A limit
            // of 0 or less drops every entry as soon as it is added.
            while (_evacuationQueue.Count > MaxCacheEntries)
            {
                K key = _evacuationQueue[0];
                T item = _cacheTable[key];
                _evacuationQueue.RemoveAt(0);
                _cacheTable.Remove(key);

                EntryRemovedFromCache.SafeInvoke(key, item);
            }
        }
    }
}
