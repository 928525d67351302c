/*
 * Caches business data keyed by cache type plus uid; fetch and delete both take that pair.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IBusinessCacheRepository
    {
        bool AddCache(BusinessDataCache cache);

        BusinessDataCache GetCacheByUid(BusinessDataCacheType cacheType, long cacheUid);

        bool DeleteCacheByUid(BusinessDataCacheType cacheType, long cacheUid);
    }
}
