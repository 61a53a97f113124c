/*
 * Adds None, the negation of Any, with and without a predicate; an empty sequence yields true for
 * both.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BralaZo.Common.Extensions;

public static class LinqExtensions
{
    public static bool None<TSource>(this IEnumerable<TSource> source)
    {
        return !source.Any();
    }

    public static bool None<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
    {
        return !source.Any(predicate);
    }
}
