/*
 * Lets a repository be asked to refresh its cache for a named sync entity.
 */
namespace PeltaLin.Domain.Repositories
{
    public interface ICacheable
    {
        void RefreshCache(string syncEntityName);
    }
}
