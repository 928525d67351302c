namespace PeltaLin.Infrastructure.Data.Cache
{
    /// <summary>
    /// 获取某实体的最新缓存项。
    /// 使用声明静态类时，记得加using PeltaLin.Infrastructure.Data.Cache
    /// </summary>
    /// <typeparam name="TCacheItem">实体的缓存项类型。</typeparam>
    public interface IEntityCache<TCacheItem>
    {
        /// <summary>
        /// 获取当前读取空间的所有缓存项。
        /// </summary>
        /// <returns>返回读取空间。</returns>
        EntityCacheReadOnlySpace<TCacheItem> GetEntities();
    }
}
