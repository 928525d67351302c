/*
 * When a new order-task record is inserted into the database during sync, the main window model is
 * asked to reload its task list; this filter returns false in every case.
 */
using cn.dalrerio.peltalin.sync;
using PeltaLin.Domain.Objects;
using PeltaLin.ScaleTool.ViewModels;
using System.Collections.Generic;

namespace PeltaLin.ScaleTool.Models.Sync
{
    // 如果有计划任务下载，更新计划任务下载状态
    class ScaleOrderTaskSyncFilter : ISyncFilter
    {
        public IEnumerable<string> FilterSyncEntitieNames { get { return new string[] { "SyncScaleSyncOrderTask" }; } }

        public SyncState FilterInState { get { return SyncState.SaveToDatabase; } }

        public bool Filter(SyncDefinitionItem data)
        {
            if (data.actionName == "insert")
            {
                MainWindowModel.Current.RefreshTaskAction?.Invoke(null);
            }
            return false;
        }
    }
}
