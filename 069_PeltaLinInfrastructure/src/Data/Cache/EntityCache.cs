/*
 * Keeps an in-memory list of entities that a data adapter loads, registered process-wide under an
 * integer id, and guards that list with one reader-writer lock. Writers hold the write lock while
 * they change the list: the full load, refresh by id and removal. Readers get an
 * EntityCacheReadOnlySpace that holds the read lock until it is disposed, so no write can run
 * while any read space is open. The first full load happens lazily through GetEntities or
 * InitOrRefreshCache, and refresh by id changes nothing until that load has happened.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace PeltaLin.Infrastructure.Data.Cache
{
    /// <summary>
    /// 实体缓存
    /// </summary>
    /// <typeparam name="TCacheItem">实体类型</typeparam>
    /// <typeparam name="TId">实体的Id类型</typeparam>
    public class EntityCache<TCacheItem, TId> : IEntityCache<TCacheItem>
        where TCacheItem : IEntityCacheable<TId>
    {
        /// <summary>
        /// The field is static in a generic class, so each TCacheItem/TId pair has its own
        /// registry; id 1 for EntityCache&lt;A, int&gt; and id 1 for EntityCache&lt;B, int&gt; are
        /// different caches.
        /// </summary>
        private static readonly ConcurrentDictionary<int, EntityCache<TCacheItem, TId>> caches =
            new ConcurrentDictionary<int, EntityCache<TCacheItem, TId>>();

        /// <summary>
        /// Null until the first full load; a full refresh replaces the whole list rather than
        /// editing it.
        /// </summary>
        private LinkedList<TCacheItem> cacheItems;

        private IEntityCacheDataAdapter<TCacheItem, TId> dataAdapter;
        /// <summary>
        /// InitOrRefreshCache and GetEntities read this flag without the lock; InitCache checks it
        /// again under the write lock, so concurrent first callers load only once.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// Recursion is required because InitCache holds the write lock while it calls
        /// RefreshCache, which enters the write lock again on the same thread.
        /// </summary>
        private ReaderWriterLockSlim readerWriterLockSlim =
            new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        public EntityCache(IEntityCacheDataAdapter<TCacheItem, TId> dataAdapter)
        {
            this.dataAdapter = dataAdapter;
            initialized = false;
        }

        public bool Initialized => initialized;

        /// <summary>
        /// 获取实体缓存
        /// </summary>
        /// <param name="cacheId">缓存Id</param>
        /// <returns>EntityCache</returns>
        public static EntityCache<TCacheItem, TId> GetEntityCache(int cacheId)
        {
            // Only looks up; returns null when no cache is registered under this id.
            caches.TryGetValue(cacheId, out var cache);

            return cache;
        }

        /// <summary>
        /// 获取实体缓存
        /// </summary>
        /// <param name="cacheId">缓存Id</param>
        /// <param name="dataAdapter">数据适配器</param>
        /// <returns>若失败返回null</returns>
        public static EntityCache<TCacheItem, TId> GetEntityCache(int cacheId,
            IEntityCacheDataAdapter<TCacheItem, TId> dataAdapter)
        {
            // An instance already registered is returned as is and the given adapter is ignored;
            // the adapter matters only when a new cache has to be created.
            if (!caches.TryGetValue(cacheId, out var cache) || cache == null)
            {
                if (dataAdapter == null)
                {
                    return null;
                }

                cache = new EntityCache<TCacheItem, TId>(dataAdapter);
                // If another thread registered this id between the lookup and this call, the
                // update delegate keeps that thread's instance and points cache at it. Both
                // callers then share one cache, and the newly built one is dropped.
                caches.AddOrUpdate(cacheId, cache, (id,
                    entityCache) =>
                {
                    cache = entityCache;
                    return entityCache;
                });
            }

            return cache;
        }

        /// <summary>
        /// 初始化或刷新缓存
        /// </summary>
        public void InitOrRefreshCache(bool refresh)
        {
            // While the cache is uninitialized it is loaded even when refresh is false; once
            // initialized, it reloads only when refresh is true.
            if (!initialized)
            {
                InitCache();
            }
            else if (refresh)
            {
                RefreshCache();
            }
        }

        /// <summary>
        /// 初始化缓存
        /// </summary>
        public void InitCache()
        {
            InitCache(dataAdapter);
        }

        /// <summary>
        /// 初始化缓存
        /// </summary>
        /// <param name="dataAdapter">数据适配器</param>
        public void InitCache(IEntityCacheDataAdapter<TCacheItem, TId> dataAdapter)
        {
            // The outer catch rethrows every failure, including a failed load, and leaves
            // initialized false, so the next GetEntities call tries again.
            try
            {
                try
                {
                    readerWriterLockSlim.EnterWriteLock();
                    // Another thread may have finished the load while this one waited for the
                    // lock.
                    if (initialized)
                    {
                        return;
                    }

                    // The flag is set only after the load returns, so a load that throws leaves
                    // the cache uninitialized.
                    RefreshCache(dataAdapter);
                    initialized = true;
                }
                finally
                {
                    readerWriterLockSlim.ExitWriteLock();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 刷新实体缓存
        /// </summary>
        public void RefreshCache()
        {
            RefreshCache(dataAdapter);
        }

        /// <summary>
        /// 刷新实体缓存
        /// </summary>
        /// <param name="dataAdapter">数据适配器</param>
        public void RefreshCache(IEntityCacheDataAdapter<TCacheItem, TId> dataAdapter)
        {
            try
            {
                readerWriterLockSlim.EnterWriteLock();
                // Items go into a new list, and cacheItems is replaced only after LoadItems
                // returns, so an adapter that throws leaves the old contents in place. The adapter
                // runs inside the write lock: readers wait for the whole load, and the refresh
                // waits until open read spaces are disposed.
                var items = new LinkedList<TCacheItem>();
                dataAdapter.LoadItems(items);
                cacheItems = items;
            }
            finally
            {
                readerWriterLockSlim.ExitWriteLock();
            }
        }

        /// <summary>
        /// 根据Id刷新实体缓存
        /// </summary>
        /// <param name="ids">实体Id对象</param>
        public void RefreshCacheById(params object[] ids)
        {
            if (ids == null)
            {
                return;
            }
            // Cast<TId> does not convert values, so each id must already be a TId; a boxed int
            // passed when TId is long throws InvalidCastException before anything is loaded.
            RefreshCacheById(dataAdapter, ids.Cast<TId>().ToArray());
        }

        /// <summary>
        /// 根据Id刷新实体缓存
        /// </summary>
        /// <param name="ids">实体Id对象</param>
        public void RefreshCacheById(params TId[] ids)
        {
            RefreshCacheById(dataAdapter, ids);
        }

        /// <summary>
        /// 根据Id刷新实体缓存
        /// </summary>
        /// <param name="dataAdapter">数据适配器</param>
        /// <param name="ids">实体Id对象</param>
        public void RefreshCacheById(IEntityCacheDataAdapter<TCacheItem, TId> dataAdapter, params TId[] ids)
        {
            // The adapter loads these items before the lock is taken, so readers are blocked only
            // while the loaded items are merged.
            var items = new LinkedList<TCacheItem>();
            dataAdapter.LoadItems(items, ids);

            try
            {
                readerWriterLockSlim.EnterWriteLock();
                // An unloaded cache has nothing to update; the first full load fetches these items.
                if (cacheItems == null)
                {
                    return;
                }
                foreach (var item in items)
                {
                    // Matching is by GetId through CacheItemEqualityComparer, using a linear scan,
                    // so merging m items into n cached ones costs about m times n comparisons.
                    var existingItem = FindNode(item);
                    //更新已存在的项目，添加新项目
                    if (existingItem != null && existingItem.Value != null)
                    {
                        // A matched node keeps its place and only its value is swapped; unmatched
                        // items are appended at the end. For example, a cache holding [1,2] merged
                        // with loaded [2,3] becomes [1,2',3].
                        existingItem.Value = item;
                        continue;
                    }

                    // cacheItems is not null here, because an unloaded cache returns early above.
                    cacheItems.AddLast(item);
                }
            }
            finally
            {
                readerWriterLockSlim.ExitWriteLock();
            }
        }

        /// <summary>
        ///     从缓存中移除指定数量的项目。
        /// </summary>
        /// <param name="items">要删除的项目。</param>
        public void RemoveRange(params TCacheItem[] items)
        {
            try
            {
                readerWriterLockSlim.EnterWriteLock();
                foreach (var item in items)
                {
                    // Items are matched by id, not by reference; only the first node with that id
                    // is removed, and ids not in the cache are ignored.
                    var existingItem = FindNode(item);
                    if (existingItem != null)
                    {
                        cacheItems.Remove(existingItem);
                    }
                }
            }
            finally
            {
                readerWriterLockSlim.ExitWriteLock();
            }
        }

        /// <summary>
        ///     获取实体缓存，当初始化缓存为完成时，自动为你完成初始化且获得读锁
        /// </summary>
        /// <returns>EntityCacheReadOnlySpace，使用完毕记得释放</returns>
        public EntityCacheReadOnlySpace<TCacheItem> GetEntities()
        {
            // A failed initialization throws here, so the read space is not built over a null list.
            if (!initialized) InitCache();
            // The read lock is taken inside the EntityCacheReadOnlySpace constructor, and the
            // caller must dispose the space or every later write blocks.
            return new EntityCacheReadOnlySpace<TCacheItem>(cacheItems, readerWriterLockSlim);
        }

        /// <summary>
        ///     查找值的第一个匹配项。 如果未指定equalityComparer，则使用
        ///     EqualityComparer 的默认实现。
        /// </summary>
        /// <param name="value">要在此<see cref="T:System.Collections.Generic.LinkedList`1" />中定位的值。该值可以为空引用（在Visual Basic中是Nothing）。</param>
        /// <returns>
        ///     如果找到，则为此中包含的值的<see cref="T:System.Collections.Generic.LinkedListNode`1" />
        ///     的第一个匹配项<see cref="T:System.Collections.Generic.LinkedList`1" />
        ///     否则为null。
        /// </returns>
        private LinkedListNode<TCacheItem> FindNode(TCacheItem value)
        {
            // A new id comparer is created for each lookup, so nodes are found by GetId and not by
            // the item's own Equals.
            return FindNode(new CacheItemEqualityComparer(), value);
        }

        /// <summary>
        ///     查找值的第一个匹配项。 如果未指定equalityComparer，则使用
        ///     EqualityComparer 的默认实现。
        /// </summary>
        /// <param name="equalityComparer">要为<paramref name="value" />使用的比较器（如果有）</param>
        /// <param name="value">要在此<see cref="T:System.Collections.Generic.LinkedList`1" />中定位的值。该值可以为空引用（在Visual Basic中是Nothing）。</param>
        /// <returns>
        ///     如果找到，则为此中包含的值的<see cref="T:System.Collections.Generic.LinkedListNode`1" />
        ///     的第一个匹配项<see cref="T:System.Collections.Generic.LinkedList`1" />
        ///     否则为null。
        /// </returns>
        private LinkedListNode<TCacheItem> FindNode(IEqualityComparer<TCacheItem> equalityComparer, TCacheItem value)
        {
            // Scans linearly from the head and returns the first node that matches.
            var node = cacheItems.First;
            var node2 = node;
            // A null comparer falls back to the default equality of TCacheItem.
            var equalityComparer2 = equalityComparer ?? EqualityComparer<TCacheItem>.Default;
            if (node2 != null)
            {
                if (value != null)
                {
                    do
                    {
                        if (equalityComparer2.Equals(node2.Value, value))
                        {
                            return node2;
                        }

                        node2 = node2.Next;
                    } while (node2 != null && node2 != node);
                }
                else
                {
                    // A null value is matched by comparing node values to null, without calling
                    // the comparer.
                    do
                    {
                        if (node2.Value == null)
                        {
                            return node2;
                        }

                        node2 = node2.Next;
                    } while (node2 != null && node2 != node);
                }
            }

            return null;
        }

        /// <summary>
        /// 缓存项目的相等比较器
        /// </summary>
        private class CacheItemEqualityComparer : IEqualityComparer<TCacheItem>
        {
            /// <summary>
            /// Two items are equal when their ids are equal by object Equals, so a freshly loaded
            /// copy matches the cached item with the same id.
            /// </summary>
            public bool Equals(TCacheItem x, TCacheItem y)
            {
                return x.GetId().Equals(y.GetId());
            }

            public int GetHashCode(TCacheItem item)
            {
                return item.GetId().GetHashCode();
            }
        }
    }
}
