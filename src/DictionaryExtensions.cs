/*
 * Extension helpers for dictionaries: merging, typed access to string-keyed object maps, and add
 * or remove calls that report whether anything changed.
 */
using System.Linq;
using System.Collections.Generic;

public static class DictionaryExtensions
{
    public static Dictionary<K, V> MergeLeft<K, V>(this Dictionary<K, V> me, params IDictionary<K, V>[] others)
    {
        var result = new Dictionary<K, V>(me, me.Comparer);

        var dictionaries = new List<IDictionary<K, V>>();
        dictionaries.Add(me);

        // me is copied first, then each dictionary is applied in turn with later entries
        // overwriting, so for a key present in me and in two others, the last of the others wins.
        foreach (var dictionary in dictionaries.Concat(others))
        {
            foreach (var item in dictionary)
            {
                result[item.Key] = item.Value;
            }
        }

        return result;
    }

    public static T Get<T>(this IDictionary<string, object> dictionary, string key)
    {
        // Throws when the key is missing or the stored value is not a T.
        return (T)dictionary[key];
    }

    public static bool TryGet<T>(this IDictionary<string, object> dictionary, string key, out T value)
    {
        object valueObj;
        // A stored null fails the is check, so it reports false with a default value.
        if (dictionary.TryGetValue(key, out valueObj) && valueObj is T)
        {
            value = (T)valueObj;
            return true;
        }
        value = default(T);
        return false;
    }

    public static void Set(this IDictionary<string, object> dictionary, string key, object value)
    {
        dictionary[key] = value;
    }

    public static bool AddWithCheck<K, V>(this IDictionary<K, V> me, K key, V data)
    {
        if (me.ContainsKey(key))
        {
            return false;
        }

        me.Add(key, data);
        return true;
    }

    public static bool RemoveWithCheck<K, V>(this IDictionary<K, V> me, K key)
    {       
        if (!me.ContainsKey(key))
        {
            return false;
        }

        me.Remove(key);
        return true;
    }

    public static V[] GetValueArray<K, V>(this IDictionary<K, V> me)
    {
        return me.Values.ToArray();
    }
}
