/*
 * Wraps an array in a read-only view; later array changes show through.
 */
using System.Collections.ObjectModel;

namespace Unity.IL2CPP.Common
{
    public static class ArrayExtensions
    {
        public static ReadOnlyCollection<T> AsReadOnly<T>(this T[] array)
        {
            return new ReadOnlyCollection<T>(array);
        }
    }
}
