/*
 * Wraps a Comparison delegate as an IComparer, so APIs taking a comparer can use it.
 */
using System;
using System.Collections.Generic;

public class ComparisonToComparerAdapter<T> : IComparer<T>
{
    private readonly Comparison<T> _comparison;

    public ComparisonToComparerAdapter(Comparison<T> comparison)
    {
        _comparison = comparison;
    }

    public int Compare(T x, T y)
    {
        return _comparison(x, y);
    }
}
