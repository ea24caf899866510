// Stand-in for CommonGenius.Collections' OrderedDictionary: a dictionary that keeps the order in which keys were added and is also indexed by position.
using System.Collections;
using System.Collections.Generic;

namespace CommonGenius.Collections
{
    public class OrderedDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        readonly List<TKey> keys = new List<TKey>();
        readonly Dictionary<TKey, TValue> values = new Dictionary<TKey, TValue>();

        public int Count => keys.Count;
        public IEnumerable<TValue> Values { get { foreach (var k in keys) yield return values[k]; } }

        public TValue this[TKey key]
        {
            get => values[key];
            set { if (!values.ContainsKey(key)) keys.Add(key); values[key] = value; }
        }

        public TValue this[int index]
        {
            get => values[keys[index]];
            set => values[keys[index]] = value;
        }
        public int IndexOfKey(TKey key) => keys.IndexOf(key);
        public void Clear() { keys.Clear(); values.Clear(); }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            foreach (var k in keys) yield return new KeyValuePair<TKey, TValue>(k, values[k]);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
