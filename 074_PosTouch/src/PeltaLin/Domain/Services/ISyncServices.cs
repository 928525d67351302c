/*
 * Synchronizes local data for an owner in four ways: a first full sync, an upgrade sync compared
 * against an existing schema table, and partial upgrade syncs limited to entity names or to sync
 * group types. Each call reports progress through a ProgressStep callback and returns success as a
 * bool, with the explanation in message.
 */
using Newtonsoft.Json.Linq;
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Data;

namespace PeltaLin.Domain.Services
{
    public interface ISyncServices : IBaseServices
    {
        /// <summary>
        /// 首次同步
        /// </summary>
        bool DoFirstSync(Owner owner, Action<ProgressStep> callBack, out string message);
        /// <summary>
        /// 使用已存在的DataTable进行对比
        /// </summary>
        bool DoUpgradeSync(Owner owner, DataTable oldDatabaseSchema, Action<ProgressStep> callBack, out string message);
        /// <summary>
        /// 只更新某些表
        /// </summary>
        /// <param name="clearTable">当表为empty时，清空表中的数据。</param>
        bool DoUpgradeSyncWithEntityNames(Owner owner, IEnumerable<string> entityNames, Action<ProgressStep> callBack, out string message, bool clearTable = false);
        /// <summary>
        /// 只更新某些表
        /// </summary>
        /// <param name="clearTable">当表为empty时，清空表中的数据。</param>
        bool DoUpgradeSyncWithSyncGroupTypes(Owner owner, IEnumerable<SyncGroupType> syncGroupTypes, Action<ProgressStep> callBack, out string message, bool clearTable = false);
    }
}
