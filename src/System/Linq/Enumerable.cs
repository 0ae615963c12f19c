/*
 * Supplies an internal helper that turns a sequence into a ReadOnlyCollection, reusing one cached
 * empty collection per element type.
 */
namespace System.Linq
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using LinqBridge;

    public static class Enumerable {
        #region ToReadOnlyCollection<TSource> helper

        internal static ReadOnlyCollection<TSource> ToReadOnlyCollection<TSource>(this IEnumerable<TSource> source){
            // A null source yields the shared empty collection instead of throwing.
            if (source == null) return ReadOnlyCollectionOf<TSource>.Empty;
            ReadOnlyCollection<TSource> result = source as ReadOnlyCollection<TSource>;
            // An existing ReadOnlyCollection is returned as the same instance rather than wrapped
            // again.
            if (result != null) return result;
            return new ReadOnlyCollection<TSource>(source.ToArray());
        }

        private static class EmptyOf<T> {
            public static readonly T[] Instance = new T[0];
        }

        private static class ReadOnlyCollectionOf<T>
        {
            public static readonly ReadOnlyCollection<T> Empty
                = new ReadOnlyCollection<T>(EmptyOf<T>.Instance);
        }
        #endregion
    }
}
