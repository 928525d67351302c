/*
 * Pulls store data from the server's sync API and writes it, page by page, into the local
 * database. The public Do* methods differ only in which FirstSyncMaps they pass, the SyncEntry the
 * filters see, and whether tables are cleared; all of them end in Run. UpdateProductPackFromSync
 * and DownloadSyncPackage end in Download. Both paths send their HTTP call through Request and
 * save each page through Write. The instance holds three pieces of shared state: the signature set
 * by SetApiSignature, a stopped flag, and the abort delegate of the latest request, so Stop can be
 * called from another thread while a run is going.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.query;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Sync;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// Fetches the store's data from the server's sync API (RemoteServicePaths.FirstSync) into the
    /// till database, table by table as SyncConfiguration plans it (FirstSyncMap: highest SortNumber
    /// first, in pages of BatchLimitSize rows). Each page runs the first-sync filters of its entity in
    /// the Received state, is written by the first-sync processor through a FirstSyncUnitOfWork (one
    /// transaction a page; each row replaces the local row with its key), and then runs the filters in
    /// the SaveToDatabase state. A full first sync (and a sync asked with clearTable) empties each
    /// local table before its first page, so the table ends as the server has it. A data package
    /// (the rows of one table the server names, filtered by its conditions) is fetched and written the
    /// same way.
    /// </summary>
    public class SyncServices : ISyncServices
    {
        /// <summary>
        /// The same timeout is passed to DoRequest for every page requested by Run and for the
        /// single request made by Download.
        /// </summary>
        private const int RequestTimeout = 60000;

        /// <summary>
        /// Passed to every DoRequest call. It stays null until SetApiSignature is called, and after
        /// that it is kept for all later requests of this instance.
        /// </summary>
        private IApiSignature apiSignature;
        /// <summary>
        /// Written by Stop and read by Run between tables, possibly from another thread, which is
        /// why it is volatile. Run clears it at its start, so a Stop made before a run does not
        /// affect that run.
        /// </summary>
        private volatile bool stopped;
        /// <summary>
        /// Holds the abort delegate that DoRequest hands back through its ref argument. Request
        /// replaces it after each call, so Stop only reaches the most recent request.
        /// </summary>
        private Delegate cancel;

        public void SetApiSignature(IApiSignature apiSignature)
        {
            this.apiSignature = apiSignature;
        }

        public bool DoFirstSync(Owner owner, Action<ProgressStep> callBack, out string message)
        {
            // A first sync passes clearTable true, so each table is emptied before its first page
            // and local rows the server no longer has are removed.
            return Run(owner, Configuration.GetFirstSyncMaps(), SyncEntry.FirstSync, true, callBack, out message);
        }

        public bool DoUpgradeSync(Owner owner, System.Data.DataTable oldDatabaseSchema, Action<ProgressStep> callBack, out string message)
        {
            // The maps are derived from the old schema. Tables are never cleared here, so each
            // page only replaces the rows whose keys it carries.
            return Run(owner, Configuration.GetFirstSyncMaps(oldDatabaseSchema), SyncEntry.UpgradeSync, false, callBack, out message);
        }

        public bool DoUpgradeSyncWithTables(Owner owner, IEnumerable<string> tables, Action<ProgressStep> callBack, out string message, bool clearTable = false)
        {
            // A null list is replaced by an empty one before the configuration sees it. The two
            // methods below do the same.
            return Run(owner, Configuration.GetFirstSyncMapsWithTables(tables ?? new string[0]), SyncEntry.UpgradeSync, clearTable, callBack, out message);
        }

        public bool DoUpgradeSyncWithEntityNames(Owner owner, IEnumerable<string> entityNames, Action<ProgressStep> callBack, out string message, bool clearTable = false)
        {
            // The filters see SyncEntry.RemoteSync here, not UpgradeSync.
            return Run(owner, Configuration.GetFirstSyncMapsWithSyncEntityNames(entityNames ?? new string[0]), SyncEntry.RemoteSync, clearTable, callBack, out message);
        }

        public bool DoUpgradeSyncWithSyncGroupTypes(Owner owner, IEnumerable<SyncGroupType> syncGroupTypes, Action<ProgressStep> callBack, out string message, bool clearTable = false)
        {
            // The filters see SyncEntry.ManualSync here.
            return Run(owner, Configuration.GetFirstSyncMapsWithSyncGroupTypes(syncGroupTypes ?? new SyncGroupType[0]), SyncEntry.ManualSync, clearTable, callBack, out message);
        }

        /// <summary>
        /// Fetches again the rows of the given products in the given tables (by the server's table
        /// names): the product table by its uid, the others by their productUid.
        /// </summary>
        public bool UpdateProductPackFromSync(SyncProductPackRequestModel syncProductPackRequestModel)
        {
            // Without product uids there is nothing to fetch, so the call returns false rather
            // than true.
            if (syncProductPackRequestModel == null || syncProductPackRequestModel.productUids == null || syncProductPackRequestModel.productUids.Count == 0)
            {
                return false;
            }
            // A null table list becomes empty, and the loop then runs over whatever maps the
            // configuration returns for it.
            var tables = syncProductPackRequestModel.tables ?? new List<string>();
            var maps = Configuration.GetSyncMapsWithRemoteTableNames(tables);
            string message;
            foreach (var map in maps)
            {
                // Each table gets one condition: its key column must be one of the product uids,
                // which are sent as strings.
                var condition = new DynamicCondition
                {
                    multipleValuesConditions = new List<MultipleValuesCondition>
                    {
                        new MultipleValuesCondition
                        {
                            // The map whose SyncEntityType is the SyncProduct name is filtered on
                            // uid. Every other table is filtered on productUid.
                            filedName = map.SyncEntityType == typeof(SyncProduct).Name ? "uid" : "productUid",
                            values = syncProductPackRequestModel.productUids.Select(o => o.ToString()).ToList()
                        }
                    }
                };
                // Each table is fetched in its own Download and unit of work. If a later table
                // fails, the tables before it stay written.
                if (!Download(map.GetFirstSyncMap(), condition, SyncEntry.SyncProductPack, out message))
                {
                    // Only the first failing table is logged, because the loop returns at that
                    // point.
                    LoggerFactory.GetLogger().ErrorAsync("同步商品数据包失败：" + map.TableName + "，" + message);
                    return false;
                }
            }
            return true;
        }

        public void Stop()
        {
            // The flag is set before aborting, so Run still stops at the next table even if the
            // abort throws.
            stopped = true;
            // Copying to a local means the null check and the call see the same delegate, even if
            // Request swaps the field in between.
            var abort = cancel;
            if (abort != null)
            {
                try
                {
                    // Invoked with no arguments. An exception from the abort is logged and not
                    // rethrown.
                    abort.DynamicInvoke();
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("取消同步请求失败", ex);
                }
            }
        }

        public bool DownloadSyncPackage(SyncPackageNotifySubscriber.SyncPackage package, out string message)
        {
            if (package == null)
            {
                message = "数据包为空";
                return false;
            }
            // The package's table name is matched against the local maps. A null result means the
            // table has no local map, and nothing is fetched.
            var map = Configuration.GetFirstSyncMapsWithSyncPackage(package);
            if (map == null)
            {
                message = "本地没有数据表：" + package.tableName;
                return false;
            }
            // Package rows are never cleared first; each one overwrites the local row that has its
            // key.
            return Download(map.GetFirstSyncMap(), package.GetDynamicCondition(), SyncEntry.SyncPackage, out message);
        }

        private static SyncConfiguration Configuration
        {
            // Resolved again on every access, so Run, Download and Write each ask the factory
            // anew.
            get { return InstanceFactory.Current.GetInstance<SyncConfiguration>(); }
        }

        private static IFirstSyncProcessor Processor
        {
            // A registered IFirstSyncProcessor is used when there is one; otherwise each access
            // builds a new FirstSyncToDatabaseProcessor.
            get { return ObjectsContainer.GetObject<IFirstSyncProcessor>(false) ?? new FirstSyncToDatabaseProcessor(); }
        }

        private bool Run(Owner owner, IEnumerable<FirstSyncMap> maps, SyncEntry entry, bool clearTable, Action<ProgressStep> callBack, out string message)
        {
            // Reset at the start so that a Stop from an earlier run does not end this one
            // immediately.
            stopped = false;
            message = null;
            // Materialised once, so Maximum can be the table count and the maps are enumerated
            // only once.
            var list = (maps ?? Enumerable.Empty<FirstSyncMap>()).ToList();
            // Value goes up by one for each finished table. For example, 5 maps give Maximum 5,
            // and Value moves from 0 to 5.
            var step = new ProgressStep { Maximum = list.Count };
            // One unit of work spans all tables. Write saves after every page, and the SaveChanges
            // after the loop is reached only when every table succeeded.
            using (var unitOfWork = new FirstSyncUnitOfWork())
            {
                unitOfWork.Init();
                foreach (var map in list)
                {
                    // Checked only between tables. A table that is already being paged keeps going
                    // unless the aborted request makes it fail.
                    if (stopped)
                    {
                        message = "同步已停止";
                        return false;
                    }
                    step.Message = map.Caption;
                    callBack?.Invoke(step);
                    // GetQueryStep(false) is used for the first page, and GetQueryStep(true) for
                    // every page after it.
                    var queryStep = map.GetQueryStep(false);
                    bool firstPage = true;
                    while (true)
                    {
                        // A new request is built for each page. A null owner sends a null account
                        // and password.
                        var request = new SyncRequestModel(owner?.Account, owner?.Password, queryStep);
                        if (map.Condition != null)
                        {
                            // A map that has its own condition sends it on every page.
                            request.syncDefinition.dynamicCondition = map.Condition;
                        }
                        var result = Request<SyncResponseItemModel>(request, out message);
                        if (result == null)
                        {
                            message = map.Caption + "：" + message;
                            return false;
                        }
                        // Only the first result item is read. It ends the run only when it failed
                        // and also carries a message.
                        var item = result.syncDefinitionItemExecuteResults?.FirstOrDefault();
                        if (item != null && !item.success && item.message != null)
                        {
                            message = map.Caption + "：" + item.message;
                            return false;
                        }
                        // A missing item, or an item without a select result, is treated as an
                        // empty page.
                        var rows = item?.selectResult ?? new SelectResult();
                        // Clearing waits until the first page has arrived, so a table is not
                        // emptied when its first request fails.
                        if (firstPage && clearTable)
                        {
                            unitOfWork.ExecuteCommand("DELETE FROM [" + map.TableName + "]");
                        }
                        Write(unitOfWork, entry, map.SyncEntityType, rows, callBack);
                        firstPage = false;
                        // A short page is the last one. With BatchLimitSize 500, pages of 500, 500
                        // and 120 rows take three requests. An exact multiple takes one extra
                        // request, which returns fewer rows.
                        if (rows.rowResults.Count < map.BatchLimitSize)
                        {
                            break;
                        }
                        queryStep = map.GetQueryStep(true);
                    }
                    step.Value++;
                }
                unitOfWork.SaveChanges();
            }
            // The final callback reports success with no message. Failures return before this
            // point and only set message.
            step.IsSuccess = true;
            step.Message = null;
            callBack?.Invoke(step);
            return true;
        }

        private bool Download(FirstSyncMap map, DynamicCondition condition, SyncEntry entry, out string message)
        {
            // Unlike Run, this request carries no account or password and is made only once, with
            // no paging. The definition is built from the client version, the condition and the
            // first-page query step.
            var request = new SyncRequestModel
            {
                syncDefinition = SyncService.buildSyncDefinition(PosClientContext.ApplicationFullVersion, condition, map.GetQueryStep(false))
            };
            var result = Request<SyncDataPackageResponseItemModel>(request, out message);
            if (result == null)
            {
                return false;
            }
            using (var unitOfWork = new FirstSyncUnitOfWork())
            {
                unitOfWork.Init();
                // Each result item may name its own entity; an item without a name is written as
                // the map's entity.
                foreach (var item in result.syncDefinitionItemExecuteResults ?? new List<DataPackageSyncDefinitionItemExecuteResult>())
                {
                    // A failing item stops the loop, but items already written stay saved because
                    // Write saves after each one.
                    if (!item.success && item.message != null)
                    {
                        message = item.message;
                        return false;
                    }
                    Write(unitOfWork, entry, item.entityName ?? map.SyncEntityType, item.selectResult ?? new SelectResult(), null);
                }
            }
            return true;
        }

        /// <summary>
        /// The order matters. Received filters run before the rows are stored, Process writes them,
        /// SaveChanges commits the page, and only then do the SaveToDatabase filters run, so they
        /// see the stored rows.
        /// </summary>
        private static void Write(FirstSyncUnitOfWork unitOfWork, SyncEntry entry, string entityName, SelectResult rows, Action<ProgressStep> callBack)
        {
            var configuration = Configuration;
            configuration.FilterFirstSyncs(entry, entityName, rows, SyncState.Received);
            Processor.Process(unitOfWork, entityName, rows, callBack);
            unitOfWork.SaveChanges();
            configuration.FilterFirstSyncs(entry, entityName, rows, SyncState.SaveToDatabase);
        }

        private TResult Request<TResult>(SyncRequestModel request, out string message) where TResult : class
        {
            message = null;
            try
            {
                // The API service is looked up again for every request.
                var api = ObjectsContainer.GetObject<IStoreApiServices>();
                Delegate abort = null;
                // The request is posted as JSON to the FirstSync path on the active Java API host,
                // and DoRequest returns its abort delegate through abort.
                var response = api.DoRequest<ApiResult<TResult>>(RemoteServicePaths.ActivedJavaApiHost, RemoteServicePaths.FirstSync,
                    JsonHelper.ToJson(request), RequestTimeout, ref abort, apiSignature: apiSignature);
                cancel = abort;
                if (response == null)
                {
                    message = "服务器没有返回数据";
                    return null;
                }
                if (response.Status != ResponseStatus.Success)
                {
                    // A non-success status returns the server's message, or the status name when
                    // the server gives no message.
                    message = response.Message ?? response.Status.ToString();
                    return null;
                }
                return response.Data;
            }
            catch (Exception ex)
            {
                // Any exception, including one from an aborted request, is logged and turned into
                // a null result with its message, so Run and Download never see it thrown.
                LoggerFactory.GetLogger().ErrorAsync("同步数据请求失败", ex);
                message = ex.Message;
                return null;
            }
        }
    }
}
