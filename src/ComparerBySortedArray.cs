/*
 * Orders items by their position in a given list; items missing from it sort after all listed ones
 * and compare equal to each other.
 */
using System.Collections.Generic;

public class ComparerBySortedArray<T> : Comparer<T>
{
    readonly IList<T> sortedArray;
    
    public ComparerBySortedArray(IList<T> sortedArray)
    {
        this.sortedArray = sortedArray;
    }

    public override int Compare(T x, T y)
    {
        int xIndex = this.sortedArray.IndexOf(x);
        xIndex = xIndex == -1 ? int.MaxValue : xIndex;

        int yIndex = this.sortedArray.IndexOf(y);
        yIndex = yIndex == -1 ? int.MaxValue : yIndex;

        return xIndex.CompareTo(yIndex);
    }
}
