using System;
using System.Collections.Generic;
using System.Linq;

public static class EnumerableExtensions
{
    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (var item in source)
        {
            action(item);
        }
    }

    public static bool IsNullOrEmpty(this string s)
    {
        return string.IsNullOrEmpty(s);
    }

    public static bool IsNullOrEmpty<T>(this ICollection<T> c)
    {
        return c == null || c.Count == 0;
    }

    /// <summary>
    /// At most the first count items.
    /// </summary>
    public static IEnumerable<T> limit<T>(this IEnumerable<T> source, int count)
    {
        return source.Take(count);
    }

    /// <summary>
    /// Combines the items' hashes in order, so equal sequences of equal items hash alike.
    /// </summary>
    public static int CalcHash<T>(this IEnumerable<T> items)
    {
        var hash = new HashCode();
        foreach (var item in items)
        {
            hash.Add(item);
        }

        return hash.ToHashCode();
    }
}
