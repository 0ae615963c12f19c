namespace LinqBridge
{
    using System.Collections.Generic;

    public delegate TResult Func<TResult>();
    public delegate TResult Func<T, TResult>(T arg);

    public static class Enumerable
    {
        public static TSource[] ToArray<TSource>(this IEnumerable<TSource> source)
        {
            // Copies through a List, so the source is enumerated exactly once.
            return new List<TSource>(source).ToArray();
        }

        public static IEnumerable<TSource> Skip<TSource>(this IEnumerable<TSource> source, int count)
        {
            foreach (var item in source)
            {
                // A count of zero or less yields every item.
                if (count-- <= 0) yield return item;
            }
        }

        public static IEnumerable<TSource> Take<TSource>(this IEnumerable<TSource> source, int count)
        {
            foreach (var item in source)
            {
                // Checked before yielding: Take(2) yields two items, and the source is still
                // advanced to a third before stopping.
                if (count-- <= 0) yield break;
                yield return item;
            }
        }
    }
}
