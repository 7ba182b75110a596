/*
 * Small sequence helpers: wrap a sequence in an ObservableCollection, or run an action on every
 * item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IntranetAlvatec.Extensions
{
    public static class CollectionExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }

        public static void Update<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }

        /// <summary>
        /// Returns the same sequence after the action has run. A lazy query is therefore enumerated
        /// again by whoever reads the result.
        /// </summary>
        public static IEnumerable<T> Set<T>(this IEnumerable<T> source, Action<T> action)
        {
            source.Update(action);
            return source;
        }
    }
}
