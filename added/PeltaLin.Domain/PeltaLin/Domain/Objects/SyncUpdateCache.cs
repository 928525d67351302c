using System;
using System.Linq;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Builds the cache sync filters a program adds to its SyncConfiguration (the host service's
    /// start, App.MapSync): when rows of the named sync entities are saved, the repository mapped
    /// for TRepository reloads its cache of that entity (its RefreshCache), or the callback runs.
    /// The lazy filters gather the saved entities and refresh 5 seconds after the last one
    /// (UpdateCacheLazySyncFilter); the plain one refreshes at once (UpdateCacheSyncFilter).
    /// </summary>
    public static class SyncUpdateCache
    {
        public static UpdateCacheLazySyncFilter CreateLazySyncFilter<TEntity>(Action<string> callback)
        {
            return Lazy(callback, typeof(TEntity));
        }

        public static UpdateCacheLazySyncFilter CreateLazySyncFilter<TEntity, TRepository>()
        {
            return Lazy(RefreshCache<TRepository>, typeof(TEntity));
        }

        public static UpdateCacheLazySyncFilter CreateLazySyncFilter<TEntity1, TEntity2, TEntity3, TEntity4, TEntity5, TRepository>()
        {
            return Lazy(RefreshCache<TRepository>, typeof(TEntity1), typeof(TEntity2), typeof(TEntity3), typeof(TEntity4), typeof(TEntity5));
        }

        public static UpdateCacheSyncFilter CreateSyncFilter<TEntity, TRepository>()
        {
            return new UpdateCacheSyncFilter(RefreshCache<TRepository>) { FilterSyncEntitieNames = new[] { typeof(TEntity).Name }.ToList() };
        }

        private static UpdateCacheLazySyncFilter Lazy(Action<string> refresh, params Type[] entities)
        {
            return new UpdateCacheLazySyncFilter(refresh) { FilterSyncEntitieNames = entities.Select(t => t.Name).ToList() };
        }

        /// <summary>The repository mapped for TRepository reloads its cache of the entity, when it keeps one.</summary>
        private static void RefreshCache<TRepository>(string entityName)
        {
            object repository = ObjectsContainer.GetObject<TRepository>(false);
            (repository as PeltaLin.Domain.Repositories.ICacheable)?.RefreshCache(entityName);
            (repository as PeltaLin.Infrastructure.Data.ICacheable)?.RefreshCache(entityName);
        }
    }
}
