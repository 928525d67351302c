/*
 * Refreshes caches when synced entities whose names are in FilterSyncEntitieNames are saved. The
 * immediate filter refreshes on each match. The lazy filter queues matched names and refreshes
 * each distinct name once, five seconds after the latest match, on a timer thread. A refresh goes
 * either to the given ICacheable or, when none is given, to a callback. The generic subclasses use
 * the callback path and look up their cacheable on every refresh.
 */
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public class UpdateCacheSyncFilter : ISyncFilter, IFirstSyncFilter
    {
        /// <summary>
        /// Each public constructor sets either obj or CallBack. If neither is set, as after the
        /// internal constructor, matches do nothing.
        /// </summary>
        private ICacheable obj;

        private Action<string> CallBack;

        internal UpdateCacheSyncFilter()
        {
        }

        public UpdateCacheSyncFilter(ICacheable obj)
            : this()
        {
            this.obj = obj;
        }

        public UpdateCacheSyncFilter(Action<string> callback)
            : this()
        {
            this.CallBack = callback;
        }

        #region ISyncFilter Members

        /// <summary>
        /// Names are compared with ==, which is ordinal and case-sensitive.
        /// </summary>
        public IEnumerable<string> FilterSyncEntitieNames { get; set; }
        #endregion

        public SyncEntry SyncEntry { get; set; }

        public SyncState FilterInState
        {
            get { return SyncState.SaveToDatabase; }
        }

        private void UpdateCache(string entityName)
        {
            // obj takes precedence over CallBack, and the callback is used only when obj is null.
            var o = obj;
            if (o == null && CallBack != null)
            {
                CallBack(entityName);
            } 
            else if (o != null)
            {
                o.RefreshCache(entityName);
            }
        }

        public virtual bool Filter(cn.dalrerio.peltalin.sync.SyncDefinitionItem data)
        {
            try
            {
                // A null item or a null or empty name list skips the refresh. Every path returns
                // false, including after a logged exception.
                if ((data != null && FilterSyncEntitieNames != null) && FilterSyncEntitieNames.Any())
                {
                    if (FilterSyncEntitieNames.Any(o => o == data.entityName))
                    {
                        UpdateCache(data.entityName);
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                return false;
            }
        }

        public void Filter(string syncEntityName, cn.dalrerio.peltalin.sync.query.SelectResult rows)
        {
            // This overload has no null check and no catch, so FilterSyncEntitieNames must be set
            // before it is called, and a refresh exception reaches the caller.
            if (FilterSyncEntitieNames.Any(o => o == syncEntityName))
            {
                UpdateCache(syncEntityName);
            }
        }
    }

    public class UpdateCacheLazySyncFilter : ISyncFilter, IFirstSyncFilter
    {
        /// <summary>
        /// One-shot timer created unarmed (infinite due time). Each match re-arms it to 5000 ms
        /// with no period, so matches at 0 s, 3 s and 4 s lead to a single run at about 9 s.
        /// </summary>
        private System.Threading.Timer refresher;
        private ICacheable obj;

        private Action<string> CallBack;

        /// <summary>
        /// Pending names, which may contain duplicates; they are read and changed only while
        /// asyncState is held.
        /// </summary>
        private List<string> syncEntityNames = new List<string>();

        readonly object asyncState = new object();

        internal UpdateCacheLazySyncFilter()
        {
            refresher = new System.Threading.Timer(UpdateCacheCallBack,
                this, System.Threading.Timeout.Infinite, 0);
        }

        public UpdateCacheLazySyncFilter(ICacheable obj)
            : this()
        {
            this.obj = obj;
        }

        public UpdateCacheLazySyncFilter(Action<string> callback)
            : this()
        {
            this.CallBack = callback;
        }
        #region IFirstSyncFilter Members

        public IEnumerable<string> FilterSyncEntitieNames { get; set; }
        #endregion

        public SyncEntry SyncEntry { get; set; }

        public SyncState FilterInState
        {
            get { return SyncState.SaveToDatabase; }
        }

        private void UpdateCacheCallBack(object state)
        {
            IEnumerable<string> _syncEntityNames;
            lock (asyncState)
            {
                // Disarming here cancels a re-arm from a match whose name this run is already
                // taking, so the timer does not make a second, empty run.
                refresher.Change(System.Threading.Timeout.Infinite, 0);
                _syncEntityNames = syncEntityNames.Distinct().ToArray();
                // Takes the names out here; names queued during the refresh stay for the timer
                // that their match re-armed.
                syncEntityNames.Clear();
            }
            // Refreshes run outside the lock so Filter calls are not blocked. Each name has its
            // own try, so one failure does not stop the others.
            foreach (var sen in _syncEntityNames)
            {
                try
                {
                    var o = obj;
                    if (o == null && CallBack != null)
                    {
                        CallBack(sen);
                    }
                    else if (o != null)
                        o.RefreshCache(sen);
                }
                catch (Exception ex)
                {
                    PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                }
            }
        }

        public virtual bool Filter(cn.dalrerio.peltalin.sync.SyncDefinitionItem data)
        {
            try
            {
                if ((data != null && FilterSyncEntitieNames != null) && FilterSyncEntitieNames.Any())
                {
                    if (FilterSyncEntitieNames.Any(o => o == data.entityName))
                    {
                        lock (asyncState)
                        {
                            // Pushes the due time back on every match, so the refresh waits for
                            // five quiet seconds.
                            refresher.Change(5000, 0);
                            syncEntityNames.Add(data.entityName);
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                return false;
            }
        }

        public void Filter(string syncEntityName, cn.dalrerio.peltalin.sync.query.SelectResult rows)
        {
            if (FilterSyncEntitieNames.Any(o => o == syncEntityName))
            {
                lock (asyncState)
                {
                    refresher.Change(5000, 0);
                    syncEntityNames.Add(syncEntityName);
                }
            }
        }
    }

    /// <summary>
    /// Passes a static refresher as the callback, so obj stays null. TCacheable is resolved from
    /// ObjectsContainer on each refresh, and errors are logged rather than thrown.
    /// </summary>
    public class UpdateCacheSyncFilter<TCacheable>:
        UpdateCacheSyncFilter where TCacheable : Infrastructure.Data.ICacheable
    {
        public UpdateCacheSyncFilter()
            : base(RefreshCache<TCacheable>)
        {
        }
        private static void RefreshCache<TRepository>(string syncEntityName)
            where TRepository : Infrastructure.Data.ICacheable
        {
            try
            {
                var t = ObjectsContainer.GetObject<TRepository>(false);
                t.RefreshCache(syncEntityName);
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
        }
    }

    /// <summary>
    /// Same lookup as the immediate generic filter, but its refreshes go through the lazy filter's
    /// timer thread.
    /// </summary>
    public class UpdateCacheLazySyncFilter<TCacheable> :
        UpdateCacheLazySyncFilter where TCacheable : Infrastructure.Data.ICacheable
    {
        public UpdateCacheLazySyncFilter()
            : base(RefreshCache<TCacheable>)
        {
        }
        private static void RefreshCache<TRepository>(string syncEntityName)
            where TRepository : Infrastructure.Data.ICacheable
        {
            try
            {
                var t = ObjectsContainer.GetObject<TRepository>(false);
                t.RefreshCache(syncEntityName);
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
        }
    }
}
