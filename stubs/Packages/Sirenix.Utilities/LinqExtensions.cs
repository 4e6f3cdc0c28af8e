// Stand-in for Odin's Sirenix.Utilities LinqExtensions: the collection helpers the game calls.
using System.Collections.Generic;

namespace Sirenix.Utilities
{
    public static class LinqExtensions
    {
        /// <summary>Adds each item of the collection to the end of the list.</summary>
        public static void AddRange<T>(this IList<T> list, IEnumerable<T> collection)
        {
            foreach (T item in collection)
            {
                list.Add(item);
            }
        }
    }
}
