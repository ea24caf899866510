/*
 * A growable list whose public buffer can be longer than its item count, so only buffer[0] to
 * buffer[size - 1] hold live items. Add and Insert grow the array through AllocateMore. RemoveAt
 * and Remove shift later items left and reset the freed slot to default. Clear keeps the array,
 * while Release drops it. ToArray trims the buffer to exactly size elements, or to null when
 * empty, so the next Add always reallocates. Sort is an in-place bubble sort driven by a
 * caller-supplied comparison.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Faster List than the built-in one as this one doesn't care if the list changes during iteration.
/// You want to use this instead of List<> when you want to iterate quickly.
/// It has support for 'foreach'.
/// </summary>

public class BetterList<T>
{
    /// <summary>
    /// Its length is the capacity. Slots at or past size are stale or default, so code reading it
    /// directly must stop at size.
    /// </summary>
    public T[] buffer;
    public int size = 0;

    [DebuggerHidden]
    [DebuggerStepThrough]
    public IEnumerator<T> GetEnumerator()
    {
        if (buffer != null)
        {
            // Both size and buffer are read again at each step, so changes made during a foreach
            // are seen instead of raising an error.
            for (int i = 0; i < size; ++i)
            {
                yield return buffer[i];
            }
        }
    }

    [DebuggerHidden]
    public T this[int i]
    {
        // This is checked only against the array length, not size, so an index between size and
        // the capacity returns a stale or default value without error.
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    void AllocateMore()
    {
        // Capacity doubles with a floor of 32: null becomes 32, 32 becomes 64, 64 becomes 128.
        T[] newList = (buffer != null) ? new T[Mathf.Max(buffer.Length << 1, 32)] : new T[32];
        if (buffer != null && size > 0) buffer.CopyTo(newList, 0);
        buffer = newList;
    }

    /// <summary>
    /// Shrinks the array to exactly size elements. For example, 5 items in a 32-slot array become a
    /// 5-slot array, and 0 items become null.
    /// </summary>
    void Trim()
    {
        if (size > 0)
        {
            if (size < buffer.Length)
            {
                T[] newList = new T[size];
                for (int i = 0; i < size; ++i) newList[i] = buffer[i];
                buffer = newList;
            }
        }
        else buffer = null;
    }

    /// <summary>
    /// The array and its old references stay until they are overwritten.
    /// </summary>
    public void Clear() { size = 0; }
    public void Release() { size = 0; buffer = null; }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length) AllocateMore();
        buffer[size++] = item;
    }

    public void Insert(int index, T item)
    {
        if (buffer == null || size == buffer.Length) AllocateMore();

        // An index outside 0 to size - 1, such as -1 or size, appends instead. With size 3,
        // Insert(1, x) moves slot 2 to slot 3 and slot 1 to slot 2, then writes x at 1.
        if (index > -1 && index < size)
        {
            for (int i = size; i > index; --i) buffer[i] = buffer[i - 1];
            buffer[index] = item;
            ++size;
        }
        else Add(item);
    }

    public bool Contains(T item)
    {
        if (buffer == null) return false;
        for (int i = 0; i < size; ++i) if (EqualityComparer<T>.Default.Equals(buffer[i], item)) return true;
        return false;
    }

    public int IndexOf(T item)
    {
        if (buffer == null) return -1;
        for (int i = 0; i < size; ++i) if (EqualityComparer<T>.Default.Equals(buffer[i], item)) return i;
        return -1;
    }

    public bool Remove(T item)
    {
        if (buffer != null)
        {
            EqualityComparer<T> comp = EqualityComparer<T>.Default;

            for (int i = 0; i < size; ++i)
            {
                if (comp.Equals(buffer[i], item))
                {
                    // Only the first match is removed. Later items shift one left and the vacated
                    // last slot is reset to default.
                    --size;
                    buffer[i] = default(T);
                    for (int b = i; b < size; ++b) buffer[b] = buffer[b + 1];
                    buffer[size] = default(T);
                    return true;
                }
            }
        }
        return false;
    }

    public void RemoveAt(int index)
    {
        if (buffer != null && index > -1 && index < size)
        {
            --size;
            buffer[index] = default(T);
            for (int b = index; b < size; ++b) buffer[b] = buffer[b + 1];
            buffer[size] = default(T);
        }
    }

    public T Pop()
    {
        if (buffer != null && size != 0)
        {
            // An empty list also returns default(T), which cannot be told apart from a stored
            // default.
            T val = buffer[--size];
            buffer[size] = default(T);
            return val;
        }
        return default(T);
    }

    /// <summary>
    /// Returns the internal array itself, not a copy.
    /// </summary>
    public T[] ToArray() { Trim(); return buffer; }

    public delegate int CompareFunc(T left, T right);

    [DebuggerHidden]
    [DebuggerStepThrough]
    public void Sort(CompareFunc comparer)
    {
        // Passes repeat until one makes no swap. Only a result above zero swaps, so equal items
        // keep their order. While a pass has not swapped yet, start trails one slot behind, so the
        // next pass begins just before the first swap. With size 0 or 1, max is at most 0 and no
        // pass does any work.
        int start = 0;
        int max = size - 1;
        bool changed = true;

        while (changed)
        {
            changed = false;

            for (int i = start; i < max; ++i)
            {
                // Compare the two values
                if (comparer(buffer[i], buffer[i + 1]) > 0)
                {
                    // Swap the values
                    T temp = buffer[i];
                    buffer[i] = buffer[i + 1];
                    buffer[i + 1] = temp;
                    changed = true;
                }
                else if (!changed)
                {
                    start = (i == 0) ? 0 : i - 1;
                }
            }
        }
    }
}
