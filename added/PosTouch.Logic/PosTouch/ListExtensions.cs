using System;
using System.Collections.Generic;

namespace PosTouch
{
    internal static class ListExtensions
    {
        /// <summary>
        /// Moves the first item that matches to the front of the list (FirstSyncManager puts the
        /// image host that served a picture first, so the next download tries it first). Nothing
        /// moves when no item matches.
        /// </summary>
        internal static void Top<T>(this List<T> list, Func<T, bool> match)
        {
            if (list == null || match == null)
                return;
            int index = list.FindIndex(item => match(item));
            if (index <= 0)
                return;
            T item0 = list[index];
            list.RemoveAt(index);
            list.Insert(0, item0);
        }
    }
}
