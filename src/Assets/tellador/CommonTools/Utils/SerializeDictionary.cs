/*
 * Wraps a Dictionary so Unity can serialize it: before serialization the entries are copied into
 * the parallel _keys and _values lists, and after deserialization the dictionary is rebuilt from
 * them pair by pair. Every IDictionary call forwards to MyDictionary, which creates its backing
 * dictionary on first use when none is set. The lists are only a serialization snapshot, so
 * runtime edits to them are ignored until the next deserialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.tellador.CommonTools.Utils
{
    [Serializable]
    public class SerializeDictionary<TKey, TValue> : IDictionary<TKey, TValue>, ISerializationCallbackReceiver
    {
        private Dictionary<TKey, TValue> _dictionary;

        // Serializable Dictionary Variables
        public List<TKey> _keys = new List<TKey>();

        public List<TValue> _values = new List<TValue>();

        // Dictionary variables
        private IEqualityComparer<TKey> _comparer;

        public Dictionary<TKey, TValue> MyDictionary
        {
            // Lazy creation covers a null backing field, for example after the setter was given
            // null.
            get => _dictionary ?? (_dictionary = new Dictionary<TKey, TValue>(_comparer));
            set => _dictionary = value;
        }

        public SerializeDictionary() : this(EqualityComparer<TKey>.Default)
        {
        }

        public SerializeDictionary(IEqualityComparer<TKey> comparer)
        {
            _comparer = comparer;
            MyDictionary = new Dictionary<TKey, TValue>(_comparer);
        }

        #region Serializable Dictionary

        public void OnBeforeSerialize()
        {
            _keys.Clear();
            _values.Clear();
            foreach (KeyValuePair<TKey, TValue> pair in MyDictionary)
            {
                _keys.Add(pair.Key);
                _values.Add(pair.Value);
            }
        }

        public void OnAfterDeserialize()
        {
            MyDictionary.Clear();
            // Only the first min(keys, values) pairs are restored, e.g. 3 keys and 2 values
            // restore 2 entries; a duplicate key makes Add throw.
            for (int i = 0; i != Math.Min(_keys.Count, _values.Count); i++)
                MyDictionary.Add(_keys[i], _values[i]);
        }

        #endregion

        #region External methods

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() =>
            MyDictionary.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            MyDictionary.Add(item.Key, item.Value);
        }

        public void Clear() => MyDictionary.Clear();

        public bool Contains(KeyValuePair<TKey, TValue> item) =>
            MyDictionary.Contains(item);

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
        }

        public bool Remove(KeyValuePair<TKey, TValue> item) =>
            MyDictionary.Remove(item.Key);

        public int Count => MyDictionary?.Count ?? 0;

        public bool IsReadOnly => false;

        public void Add(TKey key, TValue value)
        {
            MyDictionary.Add(key, value);
        }

        public bool ContainsKey(TKey key) => MyDictionary.ContainsKey(key);

        public bool Remove(TKey key) => MyDictionary.Remove(key);

        public bool TryGetValue(TKey key, out TValue value) => MyDictionary.TryGetValue(key, out value);

        public TValue this[TKey key]
        {
            get
            {
                if (MyDictionary == null)
                    throw new KeyNotFoundException();
                return this.MyDictionary[key];
            }

            set
            {
                if (MyDictionary == null)
                    this.MyDictionary = new Dictionary<TKey, TValue>();
                this.MyDictionary[key] = value;
            }
        }

        public ICollection<TKey> Keys
        {
            get
            {
                if (MyDictionary == null) MyDictionary = new Dictionary<TKey, TValue>();
                return MyDictionary.Keys;
            }
        }

        public ICollection<TValue> Values
        {
            get
            {
                if (MyDictionary == null) MyDictionary = new Dictionary<TKey, TValue>();
                return MyDictionary.Values;
            }
        }

        #endregion
    }
}
