namespace PeltaLin.Infrastructure.Data
{
    public interface ICacheable
    {
        /// <summary>
        /// 刷新缓存
        /// </summary>
        /// <param name="syncEntityName">被更新的实体的名称</param>
        void RefreshCache(string syncEntityName);
    }
}
