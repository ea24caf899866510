using System;
using System.Collections.Generic;
using System.Linq;

public static class CollectionUtils
{
    public static void RemoveAllNulls<T>(this List<T> list)
    {
        // Removes in place every element that ObjectUtil.IsNull reports as null.
        list.RemoveAll(t => ObjectUtil.IsNull(t));
    }
    
    public static void SetValueToAll<K, V>(this IDictionary<K, V> value, V valueToSet)
    {
        // Keys are copied first because assigning through the indexer while enumerating Keys can
        // invalidate the enumerator.
        var keys = value.Keys.ToList();
        foreach (var key in keys)
        {
            value[key] = valueToSet;
        }
    }

    #region Binary Search

    /// <summary>
    /// Performs a binary search within a range of a sorted list.
    /// </summary> 
    public static int BinarySearch<T>(this IList<T> list, int index, int length, T value, IComparer<T> comparer)
    {
        if (list == null)
            throw new ArgumentNullException("list");
        if (index < 0 || length < 0)
            throw new ArgumentOutOfRangeException(index < 0 ? "index" : "length");
        // The range index..index+length-1 must lie inside the list.
        if (list.Count - index < length)
            throw new ArgumentException();

        int lo = index;
        int hi = index + length - 1;
        while (lo <= hi)
        {
            // The midpoint is computed this way so lo + hi cannot overflow.
            int i = lo + ((hi - lo) >> 1);
            int order = comparer.Compare(list[i], value);

            if (order == 0) return i;
            if (order < 0)
            {
                lo = i + 1;
            }
            else
            {
                hi = i - 1;
            }
        }
        // Not found: returns the bitwise complement of the insertion point, always negative, e.g.
        // -4 means insert at 3.
        return ~lo;
    }

    /// <summary>
    /// Performs a binary search on a list and returns the index of the item.
    /// </summary>  
    public static int BinarySearch<T>(this IList<T> list, T value, IComparer<T> comparer)
    {
        return list.BinarySearch(0, list.Count, value, comparer);
    }

    /// <summary>
    /// Performs a binary search on a list and returns the index of the item.
    /// </summary>  
    public static int BinarySearch<T>(this IList<T> list, T value) where T : IComparable<T>
    {
        return list.BinarySearch(value, Comparer<T>.Default);
    }
    #endregion

    /// <summary>
    /// Returns 0..length-1; length 0 gives an empty array, and a negative length throws.
    /// </summary>
    public static IEnumerable<int> CreateIndexArray(int length)
    {
        var indexArray = new int[length];
        for (int i = 0; i < length; i++)
        {
            indexArray[i] = i;
        }
        return indexArray;
    }

    /// <summary>
    /// Collapses runs of equal neighbours to one item, keeping the last of each run: [1,1,2,1]
    /// yields 1,2,1. Equals is called on the element, so a null element throws.
    /// </summary>
    public static IEnumerable<T> DistinctAdjacent<T>(this IList<T> source)
    {
        if (source.Count == 0)
            yield break;
        for (int i = 0; i < source.Count - 1; i++)
        {
            if (!source[i].Equals(source[i + 1]))
                yield return source[i];
        }
        yield return source[source.Count - 1];
    }

    /// <summary>
    /// Randomly picks an item from a collection
    /// </summary>
    public static T RandomPick<T>(this IList<T> source)
    {
        // The integer Range excludes the max, so every index is reachable; an empty list throws.
        int pickIndex = UnityEngine.Random.Range(0, source.Count);
        return source[pickIndex];
    }
}
