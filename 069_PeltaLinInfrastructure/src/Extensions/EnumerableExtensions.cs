/*
 * Helpers over generic and non-generic sequences. ForEach and Apply run an action on each element,
 * enumerating eagerly. TryGetValue, IndexOf and Any search a non-generic IEnumerable with a
 * predicate; a null collection or predicate gives the not-found result instead of an exception.
 * OrderBy copies the elements into a list and sorts them with the default comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Infrastructure.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// 遍历枚举集合中的每一个元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <param name="action"></param>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            // Only forwards to Apply; a null sequence throws when it is enumerated.
            items.Apply(action);
        }

        /// <summary>
        /// 遍历枚举集合中的每一个元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <param name="action"></param>
        public static void Apply<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// Elements that are not TEntity are skipped, and the first one that matches is returned.
        /// ToObject uses this to find a DataColumn by name.
        /// </summary>
        public static bool TryGetValue<TEntity>(this System.Collections.IEnumerable collections, Func<TEntity, bool> predicate, out TEntity entity)
        {
            if (collections == null || predicate == null)
            {
                entity = default(TEntity);
                return false;
            }
            foreach (var obj in collections)
            {
                if (obj is TEntity)
                {
                    var dst = (TEntity)obj;
                    if (predicate(dst))
                    {
                        entity = dst;
                        return true;
                    }
                }
            }
            entity = default(TEntity);
            return false;
        }

        public static int IndexOf(this System.Collections.IEnumerable collections, Func<object, bool> predicate)
        {
            if (collections == null || predicate == null)
            {
                return -1;
            }
            // Every element is counted, including non-matching ones. If the predicate first
            // returns true on the third element, the result is 2.
            var index = -1;
            foreach (var element in collections)
            {
                index++;
                if (predicate(element))
                {
                    return index;
                }
            }
            return -1;
        }

        public static int IndexOf<T>(this System.Collections.IEnumerable collections, T element)
        {
            return collections.IndexOf((obj) =>
            {
                // The type test comes first, so null elements never match; IndexOf(null) returns
                // -1 even if the collection holds a null.
                if (obj is T && obj.Equals(element))
                {
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// 根据 元素对象 进行排序
        /// </summary>
        /// <param name="collections"></param>
        /// <returns></returns>
        public static System.Collections.IEnumerable OrderBy(this System.Collections.IEnumerable collections)
        {
            var list = new List<object>();
            foreach (var item in collections)
            {
                list.Add(item);
            }
            // This is LINQ's OrderBy with the default object comparer, so the elements must
            // implement IComparable and be comparable with each other, or the sort throws. The
            // result is a sorted copy, not a deferred query.
            list = list.OrderBy(o => o).ToList();
            return list;
        }

        public static bool Any(this System.Collections.IEnumerable collections, Func<object,bool> predicate)
        {
            if (collections == null || predicate == null)
            {
                return false;
            }
            foreach (var element in collections)
            {
                if (predicate(element))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
