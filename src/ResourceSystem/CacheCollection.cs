/*
 * A string-keyed store that tags each entry with the depth that was current when it was added, so
 * entries can be released in layers. Raise Depth before a group of additions;
 * ClearFromCurrentDepth then removes that group and anything deeper. Clear drops everything and
 * returns to depth zero. Reads through the indexer count retrievals on each entry, while the value
 * and pair enumerations do not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ResourceSystem
{
    public class CacheCollection<T>
    {
        private readonly Dictionary<string, CacheObject<T>> cache;

        public int Depth { get; private set; }

        public CacheCollection()
        {
            cache = new Dictionary<string, CacheObject<T>>();
            Depth = 0;
        }

        public T this[string key]
        { 
            get { return cache[key].Retrieve(); }
        }

        public void SetDepthInRoot()
        {
            Depth = 0;
        }

        public void IncreaseDepth()
        {
            Depth++;
        }

        public void DecreaseDepth()
        {
            // Depth never goes below zero: decreasing at 0 leaves it at 0.
            Depth = Mathf.Max(0, Depth-1);
        }

        public int Count => cache.Count;

        public void Add(string key, T obj)
        {
            // For example, an entry added after two IncreaseDepth calls has depth 2. It is removed
            // by ClearFromCurrentDepth at depth 0, 1 or 2, but not at depth 3. A duplicate key
            // throws from Dictionary.Add.
            CacheObject<T> cacheObject = new CacheObject<T>(obj, Depth);
            cache.Add(key, cacheObject);
        }

        public void Remove(string key)
        {
            cache.Remove(key);
        }

        public bool ContainsKey(string key)
        {
            return cache.ContainsKey(key);
        }

        /// <summary>
        /// Throws KeyNotFoundException for a missing key.
        /// </summary>
        public int RetrieveCount(string key)
        {
            return cache[key].RetrieveCount;
        }

        //Enumerables
        public IEnumerable<string> Keys => cache.Keys;
        /// <summary>
        /// Enumerate hands back the stored value without counting a retrieval, unlike the indexer.
        /// </summary>
        public IEnumerable<T> Values => cache.Values.Select(obj => obj.Enumerate());

        //Enumerables From Current Depth
        public IEnumerable<string> KeysFromCurrentDepth => PairsFromCurrentDepth().Select(pair => pair.Key);
        public IEnumerable<T> ValuesFromCurrentDepth => PairsFromCurrentDepth().Select(pair => pair.Value.Enumerate());


        //Clears
        public void Clear()
        {
            SetDepthInRoot();
            cache.Clear();
        }

        /// <summary>
        /// Depth is left unchanged; only the matching entries are removed.
        /// </summary>
        public void ClearFromCurrentDepth()
        {
            foreach(var key in KeysFromCurrentDepth.ToArray()) //Array para que no modifique la lista mientras se enumera
                Remove(key);
        }

        //Private Functions
        private IEnumerable<KeyValuePair<string, CacheObject<T>>> PairsFromCurrentDepth()
        {
            foreach (var pair in cache)
            {
                // At depth 0 every entry matches, because entry depths are never negative.
                if (pair.Value.Depth >= Depth)
                    yield return pair;
            }
        }

        //Utils
        public IEnumerable<KeyValuePair<string, T>> GetEnumerable()
        {
            return cache.Select(pair => new KeyValuePair<string, T>(pair.Key, pair.Value.Enumerate()));
        }

        /// <summary>
        /// Exposes the wrapped entries, so callers can read each entry's depth and retrieval count.
        /// </summary>
        public IEnumerable<KeyValuePair<string, CacheObject<T>>> GetRawEnumerable()
        {
            return cache;
        }
    }
}
