/*
 * Joins strings with a separator; an empty sequence gives an empty string.
 */
using System.Collections.Generic;

namespace Unity.IL2CPP.Common
{
    public static class EnumerableExtensions
    {
        public static string AggregateWith(this IEnumerable<string> items, string separator)
        {
            return string.Join(separator, items);
        }

        public static string AggregateWithComma(this IEnumerable<string> items)
        {
            return items.AggregateWith(", ");
        }
    }
}
