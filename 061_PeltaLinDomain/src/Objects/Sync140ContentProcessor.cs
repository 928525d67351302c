/*
 * Applies sync content of type 140 to the local database. Its JSON is read as a sync definition,
 * and the definition's items pass through the configuration's filters in the Received state. The
 * sync library then consumes the definition through a SQL executor, and the changes are saved.
 * Only when the save succeeds do the items pass through the filters again in the SaveToDatabase
 * state and the optional callback run. Elapsed time is reported, and any exception is logged and
 * reported with the content's id.
 */
using cn.dalrerio.peltalin.sync.subscription;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit;
using System;
using cn.dalrerio.peltalin.sync;
using PeltaLin.Core;

namespace PeltaLin.Domain.Objects
{
    public class Sync140ContentProcessor:ISyncContentProcessor
    {
        Action<SyncContent, SyncDefinition, bool> callback;
        public Sync140ContentProcessor(Action<SyncContent, SyncDefinition, bool> callback = null)
        {
            this.callback = callback;
        }

        public int Level
        {
            get{return 100;}
        }

        public bool Process(SyncContent content)
        {
            try
            {
                // Returns true for any type-140 content processed without an exception, even when
                // the JSON yields no definition or the save fails. Content of other types, or null
                // content, returns false.
                if (content != null && content.SyncTypeNumber == 140)
                {
                    var sync = JsonHelper.ToObject<SyncDefinition>(content.Json);
                    var configuration = InstanceFactory.Current.GetInstance<SyncConfiguration>();

                    if (sync != null)
                    {
                        configuration.FilterSyncs(content, sync.syncDefinitionItems, SyncState.Received);

                        bool saveResult;
                        ulong tick = 0;
                        ulong t = DataReportServicesFactory.DataReportService.SafeGetTickCount();
                        // The executor is set on the library's shared configuration container
                        // before consume runs, so consume works through this executor, which is
                        // tagged with the content id. Its changes are saved before the using block
                        // disposes it.
                        using (SyncSQLExecutor sqlExecutor = new SyncSQLExecutor())
                        {
                            sqlExecutor.syncId = content.Id;
                            cn.dalrerio.peltalin.sync.configuration.SyncConfigurationContainer.instance.setSqlExecutor(sqlExecutor);
                            var result = cn.dalrerio.peltalin.sync.SyncService.consume(sync);
                            saveResult = sqlExecutor.SaveChanges();
                        }
                        tick = DataReportServicesFactory.DataReportService.SafeGetTickCount() - t;
                        // Runs that take more than 200 tick units also report the content id, and
                        // a cost of zero is not reported.
                        if (tick > 200)
                        {
                            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.RK_LONG_TIME_SYNC_DATABASE_ID, content.Id);
                        }
                        if (tick != 0)
                        {
                            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.RK_SYNC_DATABASE_COST, (long)tick);
                        }

                        if (saveResult)
                        {
                            configuration.FilterSyncs(content, sync.syncDefinitionItems, SyncState.SaveToDatabase);
                            // The callback runs only after a successful save, so its bool argument
                            // is always true.
                            if (callback != null)
                                callback(content, sync, saveResult);
                        }
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("Sync140 Error!", ex);
                DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.RK_SYNC_FAIL_DATABASE_NO_SAVE_SYNC_ID, content.Id);
                return false;
            }
        }
    }
}
