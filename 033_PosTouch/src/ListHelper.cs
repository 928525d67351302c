/*
 * List helpers. GroupBy buckets items under a key computed for each one, and Top moves the first
 * matching item to the front of the list in place.
 */
using System.Collections.Generic;
using System;
namespace PosTouch
{
    internal class ListHelper
    {
        internal delegate Key FuncX<Key>(Key arg);
        internal delegate Key FuncX<Source, Key>(Source arg);

        /// <summary>
        /// Items keep their source order inside each bucket. For example, [1,2,3,4] with x % 2
        /// gives 1 → [1,3] and 0 → [2,4]. A null key makes Dictionary throw.
        /// </summary>
        internal static Dictionary<Key, List<TSource>> GroupBy<TSource, Key>(List<TSource> source, FuncX<TSource, Key> em)
        {
            Dictionary<Key, List<TSource>> keyValuePairs = new Dictionary<Key, List<TSource>>();
            Key key = default(Key);
            foreach (TSource tSource in source)
            {
                key = em(tSource);
                if (keyValuePairs.ContainsKey(key))
                {
                    keyValuePairs[key].Add(tSource);
                }
                else
                {
                    // The first item with a new key creates that key's list.
                    keyValuePairs.Add(key, new List<TSource> { tSource });
                }
            }
            return keyValuePairs;
        }

        /// <summary>
        /// Only the first match moves, and the items before it shift one place right: [a,b,c] with
        /// c matching becomes [c,a,b]. With no match the list is unchanged.
        /// </summary>
        public static void Top<TSource>(List<TSource> source, Predicate<TSource> match)
        {
            TSource item = default(TSource);
            // Caching Count is fine because the loop exits right after the one change it makes to
            // the list.
            for (int i = 0, length = source.Count; i < length; i++)
            {
                item = source[i];
                if (match(item))
                {
                    source.RemoveAt(i);
                    source.Insert(0, item);
                    break;
                }
            }
        }
    }
}
