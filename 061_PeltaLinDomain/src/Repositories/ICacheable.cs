/*
 * Declares a contract for refreshing cached data by sync entity name.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface ICacheable
    {
        void RefreshCache(string syncEntityName);
    }
}
