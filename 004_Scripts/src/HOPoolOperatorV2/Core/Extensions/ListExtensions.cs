using System.Collections.Generic;

namespace Holoville.HOPoolOperatorV2.Core.Extensions
{
    static class ListExtensions
    {
        /// <summary>
        /// Removes and re-adds an element in the given index at the end of the list again, and then returns it. 
        /// </summary>
        internal static T RelocateAsLast<T>(this List<T> list, int indexToRelocate)
        {
            // Indexing first makes an out-of-range index throw, even when no move would happen.
            T obj = list[indexToRelocate];
            if (indexToRelocate == list.Count - 1) return obj; // Already at the end
            list.RemoveAt(indexToRelocate);
            list.Add(obj);
            return obj;
        }

        /// <summary>
        /// Removes and re-adds an element in the given index at the beginning of the list again, and then returns it. 
        /// </summary>
        internal static T RelocateAsFirst<T>(this List<T> list, int indexToRelocate)
        {
            T obj = list[indexToRelocate];
            if (indexToRelocate == 0) return obj; // Already in first position
            list.RemoveAt(indexToRelocate);
            // Inserting at the front shifts every element, so each call costs O(n).
            list.Insert(0, obj);
            return obj;
        }
    }
}
