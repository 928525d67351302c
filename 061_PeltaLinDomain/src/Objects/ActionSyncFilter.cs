/*
 * Wraps a caller's predicate as a sync filter tied to one SyncState and a list of entity names,
 * and passes only items whose entity name is listed to that predicate. The two Create factories
 * fill the name list either from explicit strings or from the simple name of an entity type.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.entity;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 动作表同步器筛选
    /// </summary>
    public class ActionSyncFilter : ISyncFilter
    {
        /// <summary>
        /// Predicate that decides the result for matching items; when it is null, every item yields
        /// false.
        /// </summary>
        private Func<SyncDefinitionItem, bool> CallBack;
        public ActionSyncFilter(SyncState syncState, Func<SyncDefinitionItem, bool> callback)
        {
            this.CallBack = callback;
            this.FilterInState = syncState;
        }


        public IEnumerable<string> FilterSyncEntitieNames { get; set; }


        public SyncState FilterInState { get; private set; }


        /// <summary>
        /// Returns false for null data, an unset or empty name list, an unlisted entity name or a
        /// null callback; any exception, including one from the callback, is logged and gives
        /// false.
        /// </summary>
        public virtual bool Filter(SyncDefinitionItem data)
        {
            try
            {
                if (data != null && FilterSyncEntitieNames != null && FilterSyncEntitieNames.Any())
                {
                    if (FilterSyncEntitieNames.Any(o => o == data.entityName))
                    {
                        if (CallBack != null)
                        {
                            return CallBack(data);
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                return false;
            }
        }


        public static ISyncFilter Create(SyncState syncState, Func<SyncDefinitionItem, bool> callback, params string[] entitieNames)
        {
            return new ActionSyncFilter(syncState, callback)
            {
                FilterSyncEntitieNames = entitieNames,
            };
        }

        /// <summary>
        /// Only the type's simple Name is used, so a class SyncProduct matches items whose
        /// entityName is exactly "SyncProduct".
        /// </summary>
        public static ISyncFilter Create<TSyncEntity>(SyncState syncState,
            Func<SyncDefinitionItem, bool> callback) where TSyncEntity : Entity
        {
            return new ActionSyncFilter(syncState, callback)
            {
                FilterSyncEntitieNames = new string[] { typeof(TSyncEntity).Name }
            };
        }
    }
}
