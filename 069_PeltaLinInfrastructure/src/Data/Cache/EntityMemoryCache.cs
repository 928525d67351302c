using System;
using System.Collections.Specialized;
using System.Runtime.Caching;

namespace PeltaLin.Infrastructure.Data.Cache
{
    /// <summary>
    /// 基于.NET Framework的System.Runtime.Caching.MemoryCache的实体内存缓存
    /// </summary>
    /// <typeparam name="TCacheItem"></typeparam>
    public class EntityMemoryCache<TCacheItem> : MemoryCache, IEntityCache<TCacheItem>
    {
        /// <summary>
        /// 初始化类 <see cref="MemoryCache" /> 的新实例。
        /// </summary>
        /// <param name="name"><see cref="MemoryCache" /> 实例名称。</param>
        /// <param name="config"><see cref="MemoryCache" /> 的配置元素。</param>
        public EntityMemoryCache(string name, NameValueCollection config = null) : base(name, config)
        {
        }

        /// <inheritdoc />
        public EntityCacheReadOnlySpace<TCacheItem> GetEntities()
        {
            // Always throws. Read entries through the MemoryCache API instead.
            throw new NotSupportedException();
        }
    }
}
