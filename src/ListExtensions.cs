using System;
using System.Collections.Generic;

public static class ListExtensions
{
    public static T Get<T>(this System.Collections.Generic.IList<object> list, int index)
    {
        // Unboxing needs the exact stored type, so a boxed int read as long throws
        // InvalidCastException.
        return (T)list[index];
    }

    public static bool TryGet<T>(this IList<object> list, int index, out T value)
    {
        // An index out of range returns false instead of throwing.
        if (index < 0 || list.Count <= index)
        {
            value = default(T);
            return false;
        }

        object objValue = list[index];

        try
        {
            // A null element casts successfully for reference types, but fails and returns false
            // for value types.
            value = (T)objValue;
            return true;
        }
        catch (Exception)
        {
            value = default(T);
            return false;
        }
    }

    /// <summary>
    /// If the list does not have the element already, add the data to the list
    /// </summary>
    /// <param name="me"></param>
    /// <param name="data"></param>
    /// <returns>It the list of the data was added to the list</returns>
    public static bool AddWithCheck<T>(this IList<T> me, T data)
    {
        if (me.Contains(data))
        {
            return false;
        }


        me.Add(data);
        return true;
    }

    /// <summary>
    /// If the list does have the element already, remove the data from the list
    /// </summary>
    /// <param name="me"></param>
    /// <param name="data"></param>
    /// <returns>It the data was removed from the list</returns>
    public static bool RemoveWithCheck<T>(this IList<T> me, T data)
    {
        if (!me.Contains(data))
        {
            return false;
        }

        // Remove deletes only the first match, so any duplicates stay in the list.
        me.Remove(data);
        return true;
    }
}
