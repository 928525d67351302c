/*
 * When a SyncProductRequestTemplate insert reaches the SaveToDatabase state, refreshes the product
 * request reminders. If any reminders are pending, it restarts the named loop background task so
 * that it fires at the first reminder's time. The filter returns false in every case and swallows
 * any exception.
 */
using cn.dalrerio.peltalin.sync;
using PeltaLin.Infrastructure.Threading;
using System.Threading;
using System;
using PeltaLin.Infrastructure.Data.Log;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class ProductRequestTemplateSyncFilter : ISyncFilter
    {
        public SyncState FilterInState
        {
            get
            {
                return SyncState.SaveToDatabase;
            }
        }

        public IEnumerable<string> FilterSyncEntitieNames
        {
            get
            {
                return new string[] { "SyncProductRequestTemplate" };
            }
        }

        public bool Filter(cn.dalrerio.peltalin.sync.SyncDefinitionItem data)
        {
            try
            {

                // Checks the entity name again and requires actionName "insert"; other actions do
                // nothing.
                if (data != null && data.entityName == "SyncProductRequestTemplate" && data.actionName == "insert")
                {
                    ProductRequestTemplateRemind.Current.Refresh();
                    if (ProductRequestTemplateRemind.Current.NextRemindProductRequests != null && ProductRequestTemplateRemind.Current.NextRemindProductRequests.Count > 0)
                    {
                        string remindTaskName = "LoopNextRemindProductRequestNotice";
                        LoopBackgroundTask task = LoopBackgroundTask.GetTask(remindTaskName);
                        LoopBackgroundTask newTask = LoopBackgroundTask.Recreate(task);

                        // The interval runs from now to the first listed reminder; a reminder due
                        // in 90 seconds gives 90000 ms.
                        newTask.Interval = (int)(ProductRequestTemplateRemind.Current.NextRemindProductRequests[0].RemindDateTime.Value - DateTime.Now).TotalMilliseconds;
                        newTask.NextExecuteTime = DateTime.Now.AddMilliseconds(newTask.Interval);

                        ILoopBackgroundTask[] ts = new ILoopBackgroundTask[] { newTask };
                        // Exits the thread running under this name before the recreated task
                        // starts under the same name, then returns the task to the pool.
                        ThreadManager.Exit(remindTaskName);
                        BackgroundTaskExecutor.LoopExecute(remindTaskName, ts, ThreadPriority.Normal);
                        LoopBackgroundTask.SetTasksToPool(ts);

                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

    }
}
