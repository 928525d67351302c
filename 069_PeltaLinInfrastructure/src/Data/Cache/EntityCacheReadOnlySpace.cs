/*
 * Gives read-only enumeration over a cache's list while holding that cache's read lock, from
 * construction until Dispose. It also adds FirstOrDefault overloads for cloneable items, which
 * return what Clone gives for the found item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace PeltaLin.Infrastructure.Data.Cache
{
    /// <summary>
    ///     实体缓存只读空间，使用类型参数TCacheItem作为实体缓存只读空间中存储的对象的指定类型。
    /// </summary>
    /// <typeparam name="TCacheItem">存储在实体缓存只读空间中的对象的类型。</typeparam>
    public class EntityCacheReadOnlySpace<TCacheItem> : IDisposable, IEnumerable<TCacheItem>
    {
        /// <summary>
        /// The list captured at construction; a full refresh cannot swap the cache's list while
        /// this space holds the read lock.
        /// </summary>
        private LinkedList<TCacheItem> cacheItems;

        /// <summary>
        /// 实体缓存只读空间
        /// </summary>
        /// <param name="cacheItems">缓存条目</param>
        /// <param name="readerWriterLock">用于读写锁</param>
        /// <returns></returns>
        internal EntityCacheReadOnlySpace(LinkedList<TCacheItem> cacheItems, ReaderWriterLockSlim readerWriterLock)
        {
            this.readerWriterLock = readerWriterLock;
            this.cacheItems = cacheItems;
            // Blocks while a writer holds the lock. A ReaderWriterLockSlim lock belongs to the
            // thread that took it, so Dispose must run on the thread that built this space.
            readerWriterLock.EnterReadLock();
        }

        private ReaderWriterLockSlim readerWriterLock;

        /// <summary>
        ///  释放资源
        /// </summary>
        public void Dispose()
        {
            // After Dispose the list reference is cleared, so enumerating the space then fails.
            cacheItems = null;
            if (readerWriterLock != null)
            {
                // Releases the lock taken in the constructor; Dispose must be called exactly once,
                // because exiting a read lock that is not held throws.
                readerWriterLock.ExitReadLock();
            }
        }

        /// <summary>
        ///  返回循环访问集合的枚举数。
        /// </summary>
        /// <returns>
        ///  一个可用于循环访问集合的枚举数。
        /// </returns>
        public IEnumerator<TCacheItem> GetEnumerator()
        {
            // Enumerates the live cache list without copying it.
            return cacheItems.GetEnumerator();
        }

        /// <inheritdoc />
        IEnumerator IEnumerable.GetEnumerator()
        {
            return cacheItems.GetEnumerator();
        }
    }

    /// <summary>
    /// EntityCacheReadOnlySpace枚举器拓展
    /// </summary>
    public static class EntityCacheReadOnlySpaceEnumerator
    {
        /// <inheritdoc cref="System.Linq.Enumerable.FirstOrDefault{TSource}(System.Collections.Generic.IEnumerable{TSource})"/>
        public static TCacheItem FirstOrDefault<TCacheItem>(this IEnumerable<TCacheItem> source)
            where TCacheItem : class, ICloneable
        {
            // Called through System.Linq.Enumerable by name, because an unqualified FirstOrDefault
            // here would bind back to this same method.
            var valus = System.Linq.Enumerable.FirstOrDefault(source);
            // Returns null when nothing matches; otherwise returns what Clone gives for the found
            // element.
            return valus?.Clone() as TCacheItem;
        }

        /// <inheritdoc cref="System.Linq.Enumerable.FirstOrDefault{TSource}(System.Collections.Generic.IEnumerable{TSource},System.Func{TSource,System.Boolean})"/>
        public static TCacheItem FirstOrDefault<TCacheItem>(this IEnumerable<TCacheItem> source,
            Func<TCacheItem, bool> predicate)
            where TCacheItem : class, ICloneable
        {
            var valus = System.Linq.Enumerable.FirstOrDefault(source, predicate);
            return valus?.Clone() as TCacheItem;
        }
    }
}
