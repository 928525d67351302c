namespace PeltaLin.Infrastructure.Data.Cache
{
    /// <summary>
    /// 可缓存的实体
    /// </summary>
    /// <typeparam name="TId">实体ID的类型</typeparam>
    public interface IEntityCacheable<TId>
    {
        /// <summary>
        /// 获取实体ID
        /// </summary>
        /// <returns></returns>
        TId GetId();
    }
}
