using System.Collections.Generic;

namespace PeltaLin.Infrastructure.Data.Cache
{
    /// <summary>
    /// Implementations fill the given list. The ids overload refreshes only the items whose GetId
    /// matches one of the ids.
    /// </summary>
    public interface IEntityCacheDataAdapter<TCacheItem, TId>
        where TCacheItem : IEntityCacheable<TId>
    {
        /// <summary>
        /// 将数据赋值给缓存项
        /// </summary>
        /// <param name="cacheItems"></param>
        void LoadItems(LinkedList<TCacheItem> cacheItems);

        /// <summary>
        /// 将指定ID的数据重新赋值给缓存项
        /// </summary>
        /// <param name="cacheItems"></param>
        /// <param name="ids"></param>
        void LoadItems(LinkedList<TCacheItem> cacheItems, TId[] ids);
    }
}
