using System;
using System.Collections.Generic;
using System.Diagnostics;

// When sorting a generic collection, as derieved from IList<> or as an array T[], in .Net 2.0,

// the sort implementation will fail if one or more items reference a generic class that contains

// a string, decimal or DateTime. This code does the sorting as usual and ignores a failed sort

// instead of letting the exception propagate.

namespace GalveNo.Helpers.Collections;

public static class SortExtensionMethods
{
    #region Generic List Support

    /// <summary>
    /// Only InvalidOperationException is swallowed. When it occurs, the list can be left partly
    /// reordered, and the caller is not told. ArgumentException from an inconsistent comparer still
    /// propagates.
    /// </summary>
    public static void BugFreeSort<T>(this List<T> list)
    {
        // If a collection fails to sort, a .Net exception is produced.  An InvalidOperationException
        //   means that a sort has failed.  An ArgumentException means some type of order violation
        //   has occured.  We use the InvalidOperationException to determine that a sort has failed.
        Debug.Assert(list != null);

        try
        {
            list.Sort();
        }
        catch (InvalidOperationException)
        {
        }
    }

    internal static void BugFreeSortBy<T>(this List<T> list, Func<T, int> func)
    {
        Debug.Assert(list != null);
        Debug.Assert(func != null);

        // Keys are recomputed on every comparison, so func is called many times per element and
        // must return the same value each time for the same item.
        BugFreeSort<T>(list, (c1, c2) => {
				int value1 = func(c1);
				int value2 = func(c2);
				// Compares keys explicitly instead of subtracting them, which would overflow for
				// keys far apart, for example int.MinValue and 1.
				return value1 > value2 ? 1 : value1 < value2 ? -1 : 0;
				});
    }

    public static void BugFreeSort<T>(this List<T> list, Comparison<T> comparison)
    {
        // If a collection fails to sort, a .Net exception is produced.  An InvalidOperationException
        //   means that a sort has failed.  An ArgumentException means some type of order violation
        //   has occured.  We use the InvalidOperationException to determine that a sort has failed.
        Debug.Assert(list != null);
        Debug.Assert(comparison != null);

        try
        {
            list.Sort(comparison);
        }
        catch (InvalidOperationException)
        {
        }
    }

    public static void BugFreeSort<T>(this List<T> list, IComparer<T> comparer)
    {
        // If a collection fails to sort, a .Net exception is produced.  An InvalidOperationException
        //   means that a sort has failed.  An ArgumentException means some type of order violation
        //   has occured.  We use the InvalidOperationException to determine that a sort has failed.
        Debug.Assert(list != null);
        Debug.Assert(comparer != null);

        try
        {
            list.Sort(comparer);
        }
        catch (InvalidOperationException)
        {
        }
    }

    #endregion

    #region Array Support

    // These can only be sorted if all T are sortable.
    // Array.Sort sorts array in place
    internal static void BugFreeSort<T>(this T[] array)
    {
        Debug.Assert(array != null);

        try
        {
            Array.Sort(array);
        }
        catch (InvalidOperationException)
        {
        }
    }

    public static void BugFreeSort<T>(this T[] array, IComparer<T> comparer)
    {
        Debug.Assert(array != null);
        Debug.Assert(comparer != null);
        try
        {
            Array.Sort(array, comparer);
        }
        catch (InvalidOperationException)
        {
        }
    }

    // Parallel Sort, which sorts the keys array and only moves the values array
    // in an identical manner.
    public static void BugFreeSort<TKey, TValue>(this TKey[] keys, TValue[] values)
    {
        Debug.Assert(keys != null);
        Debug.Assert(values != null);

        try
        {
            Array.Sort(keys, values);
        }
        catch (InvalidOperationException)
        {
        }
    }

    /// <summary>
    /// This is not an extension method, so it has to be called as
    /// SortExtensionMethods.BugFreeSort(keys, values, comparer).
    /// </summary>
    internal static void BugFreeSort<TKey, TValue>(TKey[] keys, TValue[] values, IComparer<TKey> comparer)
    {
        Debug.Assert(keys != null);
        Debug.Assert(values != null);
        Debug.Assert(comparer != null);

        try
        {
            Array.Sort(keys, values, comparer);
        }
        catch (InvalidOperationException)
        {
        }
    }

    public static void BugFreeSort<T>(this T[] array, Comparison<T> comparison)
    {
        Debug.Assert(array != null);
        Debug.Assert(comparison != null);

        try
        {
            Array.Sort(array, comparison);
        }
        catch (InvalidOperationException)
        {
        }
    }

    #endregion
}
