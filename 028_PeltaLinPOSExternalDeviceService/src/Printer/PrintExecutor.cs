/*
 * Keeps an in-memory list of print tasks, mirrored to a repository, and prints them on one
 * background worker. Restart starts CheckTask only while IsActive is false. CheckTask keeps taking
 * the next eligible task from GetNextPrintTask, which marks it Printing, and hands it to
 * ProcessTask, which sends it through PrintAdapter. Success removes the task; each failure raises
 * RetryTimes, and the seventh removes it, marks it Fail and passes a reset copy to
 * PrintFailedCallBack. When no eligible task is left, the worker clears IsActive and exits, so a
 * later Restart is needed to print again. executorLockObject guards IsActive and tasksSyncState
 * guards the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System.Threading;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 打印执行器。
    /// </summary>
    public class PrintExecutor
    {
        /// <summary>
        /// Failure count at which a task is given up: RetryTimes starts at 0, failures one to six
        /// leave it in Retry, and the seventh (7 &gt;= 7) makes it Fail.
        /// </summary>
        protected const int MaxRetryTimes = 7;

        protected object executorLockObject = new object();
        protected object tasksSyncState = new object();

        private IPrintTaskRepository repository;

        /// <summary>
        /// 是否启动？
        /// </summary>
        public bool IsActive { get; set; } = false;

        public List<PrintTask> PrintTasks { get; set; } = new List<PrintTask>();

        /// <summary>
        /// 构造一个执行器实例。
        /// </summary>
        public PrintExecutor()
        {
            // AddPrintTask and ProcessTask use this repository without a null check.
            repository = PeltaLin.Infrastructure.ObjectsContainer.GetObject<IPrintTaskRepository>(false);
        }

        /// <summary>
        /// 打印适配器。
        /// </summary>
        public IPrintAdapter PrintAdapter { get; set; }

        /// <summary>
        /// 重启执行打印。
        /// </summary>
        public virtual void Restart()
        {
            lock (executorLockObject)
            {
                if (!this.IsActive)
                {
                    // The worker is queued before IsActive is set, both under the lock. If the
                    // list is already empty, the worker's StopExecutor waits on this lock until
                    // IsActive is true and then clears it, so the flag does not stay true with no
                    // worker.
                    Task.Factory.StartNew(CheckTask, null);
                    this.IsActive = true;
                }
            }
        }

        /// <summary>
        /// 打印失败回调事件
        /// </summary>
        public Action<string, PrintTask,IPrintAdapter> PrintFailedCallBack;

        /// <summary>
        /// 检测任务。
        /// </summary>
        /// <param name="state"></param>
        protected virtual void CheckTask(object state)
        {
            PrintTask printTask;

            // The loop ends only when GetNextPrintTask finds nothing, and by then IsActive has
            // already been cleared.
            while (this.GetNextPrintTask(out printTask, true))
            {
                this.ProcessTask(printTask);

                // 如果打印失败，建议每次尝试等待一段时间后继续，防止CPU消耗过多。
                if (printTask.RetryTimes > 3)
                {
                    // From the fourth failure on (RetryTimes 4 to 6) each pass waits 5 seconds.
                    // The check also runs after a success, because RetryTimes is not reset then.
                    Thread.Sleep(5000);
                }
                else
                {
                    // Sleep(0) only gives up the rest of the time slice before the next task.
                    Thread.Sleep(0);
                }
            }
        }

        /// <summary>
        /// 执行具体的任务。
        /// </summary>
        /// <param name="state"></param>
        protected void ProcessTask(object state)
        {
            try
            {
                var printTask = state as PrintTask;
                string resultMsg = string.Empty;
                // A true result means the task printed; on false, resultMsg carries the reason
                // that is stored below.
                if (PrintAdapter.Print(printTask, out resultMsg))
                {
                    printTask.State = PrintState.Success;
                    // The task leaves the in-memory list before its Success state is written to
                    // the repository.
                    this.RemovePrintTask(printTask);
                    repository.UpdatePrintTask(printTask);
                }
                else
                {
                    printTask.RetryTimes++;
                    printTask.PrintResultMsg = resultMsg;

                    if (printTask.RetryTimes >= MaxRetryTimes)
                    {
                        printTask.State = PrintState.Fail;
                        this.RemovePrintTask(printTask);
                        // The callback runs while holding the list lock; the lock is reentrant, so
                        // a callback on this thread can still call AddPrintTask.
                        lock (tasksSyncState)
                        {
                            // The copy has RetryTimes 0 and state Normal, so it passes
                            // GetNextPrintTask's filter if it is added again. PageIndex,
                            // PrintResultMsg and the wait events are not copied, so PageIndex is
                            // back to -1.
                            PrintTask newPrintTask = new PrintTask
                            {
                                AddQueueTime = printTask.AddQueueTime,
                                Id = printTask.Id,
                                PrintAdapterId = printTask.PrintAdapterId,
                                PrintContent = printTask.PrintContent,
                                PrintDataSource = printTask.PrintDataSource,
                                PrintDocument = printTask.PrintDocument,
                                RetryTimes = 0,
                                State = PrintState.Normal,
                                PrintDocuments = printTask.PrintDocuments,
                                PrintAction = printTask.PrintAction,
                            };
                            PrintFailedCallBack?.Invoke(resultMsg, newPrintTask, PrintAdapter);
                        }
                    }
                    else
                    {
                        // Retry keeps the task eligible. Tasks are ordered by PageIndex and then
                        // AddQueueTime, so it can be picked again on the very next pass.
                        printTask.State = PrintState.Retry;
                    }
                    // Both the retry and the final failure are persisted; the exception path below
                    // changes state only in memory.
                    repository.UpdatePrintTask(printTask);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a null PrintAdapter or repository, is logged. A task
                // still in state Printing counts as a failed attempt and is retried or dropped.
                LoggerFactory.GetLogger().ErrorAsync("打印任务出错！", ex);
                var failedTask = state as PrintTask;
                // The Printing check skips a task whose state had already moved to Success, Retry
                // or Fail before the exception, so one attempt is not counted twice.
                if (failedTask != null && failedTask.State == PrintState.Printing)
                {
                    failedTask.RetryTimes++;
                    if (failedTask.RetryTimes >= MaxRetryTimes)
                    {
                        failedTask.State = PrintState.Fail;
                        this.RemovePrintTask(failedTask);
                        // An exception thrown by the callback is logged here so it cannot escape
                        // into the worker loop.
                        try
                        {
                            PrintFailedCallBack?.Invoke(ex.Message, new PrintTask
                            {
                                AddQueueTime = failedTask.AddQueueTime,
                                Id = failedTask.Id,
                                PrintAdapterId = failedTask.PrintAdapterId,
                                PrintContent = failedTask.PrintContent,
                                PrintDataSource = failedTask.PrintDataSource,
                                PrintDocument = failedTask.PrintDocument,
                                RetryTimes = 0,
                                State = PrintState.Normal,
                                PrintDocuments = failedTask.PrintDocuments,
                                PrintAction = failedTask.PrintAction,
                            }, PrintAdapter);
                        }
                        catch (Exception callbackEx)
                        {
                            LoggerFactory.GetLogger().ErrorAsync("打印任务出错！", callbackEx);
                        }
                    }
                    else
                    {
                        failedTask.State = PrintState.Retry;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the task just before the given one in the list's insertion order, not in
        /// selection order. Returns null when the task is first or is not in the list (IndexOf
        /// gives -1).
        /// </summary>
        public PrintTask GetPreTask(PrintTask printTask)
        {
            lock (tasksSyncState)
            {
                var index = this.PrintTasks.IndexOf(printTask);
                if (index <= 0) return null;

                return this.PrintTasks.ElementAt(index - 1);
            }
        }

        /// <summary>
        /// 添加任务。
        /// </summary>
        /// <param name="printTask"></param>
        public void AddPrintTask(PrintTask printTask)
        {
            lock (tasksSyncState)
            {
                // Adding does not start the worker; Restart must be called for the task to print.
                this.PrintTasks.Add(printTask);
                repository.AddPrintTask(printTask);
            }
        }

        protected virtual void RemovePrintTask(PrintTask printTask)
        {
            lock (tasksSyncState)
            {
                this.PrintTasks.Remove(printTask);
            }
        }

        /// <summary>
        /// 获取任务。
        /// </summary>
        /// <param name="printTask"></param>
        protected virtual bool GetNextPrintTask(out PrintTask printTask, bool setPrintingState = false)
        {
            lock (tasksSyncState)
            {
                // Normal, Retry and any other state outside the three excluded ones are eligible.
                // With the default PageIndex of -1, a page-less task queued later still goes ahead
                // of one with PageIndex 0.
                printTask = this.PrintTasks.Where(o =>
                    o.State != PrintState.Printing&&
                    o.State != PrintState.Success &&
                    o.State != PrintState.Fail)
                    .OrderBy(o => o.PageIndex)
                    .ThenBy(o => o.AddQueueTime)
                    .FirstOrDefault();

                bool result = printTask != null;
                if (!result)
                {
                    // IsActive is cleared inside the list lock, so once the worker has seen an
                    // empty list, any Restart after that starts a fresh worker.
                    this.StopExecutor();
                }
                else if (setPrintingState)
                {
                    // Setting Printing under the same lock that chose the task stops a second
                    // selection from picking it while it prints.
                    printTask.State = PrintState.Printing;
                }

                return result;
            }
        }

        /// <summary>
        /// Empty hook; nothing in this class calls it or WaitForPrintEnd.
        /// </summary>
        public virtual void WaitForPrintStart(PrintTask printTask)
        {
        }

        public virtual void WaitForPrintEnd(PrintTask printTask)
        {

        }

        /// <summary>
        /// 关闭执行器。
        /// </summary>
        protected virtual void StopExecutor()
        {
            lock (executorLockObject)
            {
                this.IsActive = false;
            }
        }
    }
}
