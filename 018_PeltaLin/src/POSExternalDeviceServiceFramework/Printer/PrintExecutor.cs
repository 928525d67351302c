/*
 * Keeps an in-memory queue of PrintTask objects, mirrored to a repository, and prints them one
 * after another on a background worker. Restart starts the worker, whose CheckTask loop claims the
 * next waiting task in GetNextPrintTask, prints it through the current PrintAdapter in
 * ProcessTask, and stops once no task is left or a pause is requested. A failed attempt moves to
 * the next adapter in PrintAdapters and marks the task for retry; at MaxRetryTimes attempts the
 * task is failed, saved and handed to PrintFailedCallBack. tasksSyncState guards PrintTasks and
 * executorLockObject guards IsActive and IsPausePrint; where both are needed, tasksSyncState is
 * taken first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.GDI;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 打印任务执行器
    /// </summary>
    public class PrintExecutor : IPrintTaskQueue
    {
        /// <summary>
        /// 基础重试次数,如果在执行时-->1 * 打印设备数，则总上限需要相应扩大
        /// </summary>
        protected const int CT_MaxRetryTimes = 7;

        /// <summary>
        /// 按打印任务状态过滤后的打印任务集合。
        /// </summary>
        public List<PrintTask> PrintTasks { get; set; } = new List<PrintTask>();

        /// <summary>
        /// 当前任务与执行器是否活跃
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Guards IsActive and IsPausePrint, and in DriverPrintExecutor the worker list.
        /// CancelExecutor and GetNextPrintTask take it while already holding tasksSyncState, so
        /// code holding this lock must not then wait for tasksSyncState.
        /// </summary>
        protected object executorLockObject = new object();
        /// <summary>
        /// 打印任务线程同步时用到的对象
        /// </summary>
        protected readonly object tasksSyncState = new object();

        /// <summary>
        /// 打印失败回调
        /// </summary>
        public Action<string, PrintTask, IPrintAdapter> PrintFailedCallBack;

        /// <summary>
        /// 打印成功回调
        /// </summary>
        public Action<PrintTask, IPrintAdapter> PrintSuccessCallBack;

        /// <summary>
        /// 是否暂停执行
        /// </summary>
        public bool IsPausePrint;


        /// <summary>
        /// 打印机实例
        /// </summary>
        public IPrintAdapter PrintAdapter { get; set; }

        /// <summary>
        /// 打印机可用序列
        /// </summary>
        public IEnumerable<IPrintAdapter> PrintAdapters { get; set; }

        private IPrintTaskRepository repository;

        public PrintExecutor()
        {
            this.repository = ObjectsContainer.GetObject<IPrintTaskRepository>(false);
        }

        /// <summary>
        /// 最大重试次数
        /// </summary>
        protected virtual int MaxRetryTimes
        {
            get { return CT_MaxRetryTimes; }
        }


        /// <summary>
        /// 如果打印执行器为非活跃状态，那么当有打印任务的时候则会把打印执行器设置为活跃状态，
        /// 从而重新开始执行打印任务。
        /// </summary>
        public virtual void Restart()
        {
            lock (executorLockObject)
            {
                IsPausePrint = false;

                // A worker is started only when none is active; because StopExecutor needs the
                // same lock, a finishing worker cannot clear IsActive between the start below and
                // setting it to true.
                if (!IsActive)
                {
                    //开启批量打印任务。
                    Task.Factory.StartNew(CheckTask, null);
                    IsActive = true;
                }
            }
        }

        internal void AddPrintAdapter(IPrintAdapter PrintAdapter)
        {
            // The primary adapter goes first and its reserves follow, so the rotation in
            // GetNextPrintAdapter comes back to the primary after the last reserve; any earlier
            // list is replaced.
            List<IPrintAdapter> printAdapters = new List<IPrintAdapter>();
            printAdapters.Add(PrintAdapter);
            if (PrintAdapter.ReservePrintAdapters != null)
            {
                printAdapters.AddRange(PrintAdapter.ReservePrintAdapters);
            }
            PrintAdapters = printAdapters;
        }
        protected IPrintAdapter GetDefaultPrintAdapter()
        {
            // With no list the current adapter is kept, possibly null; otherwise the current one
            // wins, and the list's first entry is used only when none is set.
            if (PrintAdapters == null || !PrintAdapters.Any()) return PrintAdapter;
            if (PrintAdapter == null)
                return PrintAdapters.FirstOrDefault();
            else return PrintAdapter;
        }

        private IPrintAdapter GetNextPrintAdapter()
        {
            if (PrintAdapters == null || !PrintAdapters.Any()) return PrintAdapter;
            if (PrintAdapter == null)
                return PrintAdapters.FirstOrDefault();

            // Round robin: for adapters [A, B, C] with C current, the index goes 2 to 3, wraps to
            // 0, and A is returned.
            int count = PrintAdapters.Count();
            int curPrinterIndex = PrintAdapters.IndexOf(PrintAdapter);
            curPrinterIndex++;
            if (curPrinterIndex >= count)
                curPrinterIndex = 0;
            if (count > 0 && curPrinterIndex >= 0)
            {
                return PrintAdapters.ElementAt(curPrinterIndex);
            }

            return PrintAdapter;
        }
        /// <summary>
        /// 批量打印任务开始，从打印任务列表[_PrintTasks]里获取下一个可打印的打印任务，如果找到任务则[State]设置为[Printing]，
        /// 然后打印，如果打印失败，则[State]设置为[Retry]进行重试。
        /// </summary>
        /// <param name="state">外部参数</param>
        protected virtual void CheckTask(object state)
        {
            if (this.PrintAdapter == null)
            {
                this.PrintAdapter = GetDefaultPrintAdapter();
            }
            PrintTask printTask = null;
            // GetNextPrintTask marks the task Printing before returning it, and returns false when
            // the queue is empty or paused, which also clears IsActive.
            while (GetNextPrintTask(out printTask, true))
            {
                ProcessTask(printTask);
                // The sleep follows every task, successful ones included, and lasts the task's
                // NextRetryInterval.
                Thread.Sleep(printTask.NextRetryInterval);
            }
        }

        /// <summary>
        /// Hook for subclasses, called after a task is marked Fail and before it is saved to the
        /// repository.
        /// </summary>
        protected virtual void BeforeSaveFailTask(PrintTask task)
        {

        }
        /// <summary>
        /// 执行打印任务，打印任务依次尝试在备用打印机上打印，备用打印机使用完毕后任务还是失败则
        /// 将打印任务保存到打印错误表[_PrintErrorTasks]，同时调用打印失败回调[PrintFailedCallBack]。
        /// </summary>
        /// <param name="state">外部参数.[Type: <see cref="PrintTask"/>]</param>
        protected void ProcessTask(object state)
        {
            try
            {
                var printTask = (state as PrintTask);
                string reason = string.Empty;

                LogInfo(printTask, "开始打印");
                int start = Environment.TickCount;
                // A null adapter counts as a failed attempt and goes through the retry path below.
                if (PrintAdapter != null && PrintAdapter.Print(this, printTask, out reason))
                {
                    LogInfo(printTask, "打印成功，耗时：{0}", Environment.TickCount - start);

                    // On success the task records which adapter printed it, is saved as Success,
                    // reported through the success callback and then removed; an exception from
                    // the callback lands in the catch below with the task already Success, so it
                    // is not retried.
                    printTask.PrintAdapterId = PrintAdapter.GetPrintAdapterId();
                    printTask.PrintResultMsg = reason;
                    printTask.State = PrintState.Success;
                    start = Environment.TickCount;
                    this.repository.UpdatePrintTask(printTask);
                    LogInfo(printTask, "更新打印状态为：{0}，耗时：{1}", Enum.GetName(typeof(PrintState), printTask.State), Environment.TickCount - start);

                    start = Environment.TickCount;
                    OnSuccess(printTask, PrintAdapter);
                    LogInfo(printTask, "调用打印成功回调，耗时：{0}", Environment.TickCount - start);

                    RemovePrintTask(printTask);
                }
                else
                {

                    // The adapter is switched before the retry count rises, so the next attempt of
                    // this and every following task goes to the next adapter in the rotation.
                    PrintAdapter = GetNextPrintAdapter();
                    if (PrintAdapter != null)
                    {
                        printTask.PrintAdapterId = PrintAdapter.GetPrintAdapterId();

                        // For a network printer its address is copied into the document's common
                        // properties so the retry targets that printer; an empty address leaves
                        // the old one in place.
                        if (PrintAdapter is NetPrinter && printTask.PrintDocument != null && printTask.PrintDocument.CommonProperty != null)
                        {
                            var address = (PrintAdapter as NetPrinter).Address;
                            if (!string.IsNullOrEmpty(address))
                            {
                                printTask.PrintDocument.CommonProperty.Address = address;
                            }
                            LogInfo(printTask, "启用备用打印机，备用打印机地址为：{0}", address);
                        }
                        else
                        {
                            LogInfo(printTask, "启用了备用打印机。");
                        }
                    }

                    printTask.IncrementRetryTimes();
                    printTask.State = PrintState.Retry;
                    printTask.PrintResultMsg = reason;
                    LogInfo(printTask, "打印失败，耗时：{0}，重试次数：{1}", Environment.TickCount - start, printTask.RetryTimes);

                    // With the base limit of 7, the seventh failed attempt marks the task Fail; a
                    // subclass can change the limit through MaxRetryTimes.
                    if (printTask.RetryTimes >= MaxRetryTimes)
                    {
                        printTask.State = PrintState.Fail;

                        BeforeSaveFailTask(printTask);
                        start = Environment.TickCount;
                        this.repository.UpdatePrintTask(printTask);
                        LogInfo(printTask, "更新打印状态为：{0}，耗时：{1}", Enum.GetName(typeof(PrintState), printTask.State), Environment.TickCount - start);

                        // Removed before the callback, so the queue no longer holds the task when
                        // the failure is reported.
                        RemovePrintTask(printTask);

                        lock (tasksSyncState)
                        {
                            // The callback receives a new task in Normal state with the same id,
                            // content and documents, not the failed instance, and RetryTimes is
                            // not copied. It runs while tasksSyncState is held, a lock that the
                            // same thread may take again.
                            PrintTask newTask = new PrintTask()
                            {
                                AddQueueTime = printTask.AddQueueTime,
                                Id = printTask.Id,
                                PrintAdapterId = printTask.PrintAdapterId,
                                PrintContent = printTask.PrintContent,
                                PrintDataSource = printTask.PrintDataSource,
                                PrintDocument = printTask.PrintDocument,
                                State = PrintState.Normal,
                                PrintDocuments = printTask.PrintDocuments,
                                PrintAction = printTask.PrintAction
                            };
                            start = Environment.TickCount;
                            OnError(reason, newTask, PrintAdapter);
                            LogInfo(printTask, "调用打印失败回调，耗时：{0}", Environment.TickCount - start);
                        }

                        this.repository.ReportTaskError();
                    }
                    else
                    {
                        // Below the limit the task is saved in Retry state and stays in the list,
                        // where GetNextPrintTask picks it again.
                        start = Environment.TickCount;
                        this.repository.UpdatePrintTask(printTask);
                        LogInfo(printTask, "更新打印状态为：{0}，耗时：{1}", Enum.GetName(typeof(PrintState), printTask.State), Environment.TickCount - start);
                    }
                }
            }
            catch (Exception exc)
            {
                // Every exception is caught and only logged, so a failing task never ends the
                // worker loop. A task that throws while still in Printing counts as a failed
                // attempt and is retried, or failed once the retry limit is reached.
                LoggerFactory.GetLogger().ErrorAsync("打印任务出错！", exc);
                var failedTask = state as PrintTask;
                if (failedTask != null && failedTask.State == PrintState.Printing)
                {
                    failedTask.IncrementRetryTimes();
                    failedTask.State = failedTask.RetryTimes >= MaxRetryTimes ? PrintState.Fail : PrintState.Retry;
                    if (failedTask.State == PrintState.Fail)
                    {
                        RemovePrintTask(failedTask);
                        // The callback gets its own try, so an exception from it is logged instead
                        // of leaving the catch block.
                        try
                        {
                            OnError(exc.Message, new PrintTask()
                            {
                                AddQueueTime = failedTask.AddQueueTime,
                                Id = failedTask.Id,
                                PrintAdapterId = failedTask.PrintAdapterId,
                                PrintContent = failedTask.PrintContent,
                                PrintDataSource = failedTask.PrintDataSource,
                                PrintDocument = failedTask.PrintDocument,
                                State = PrintState.Normal,
                                PrintDocuments = failedTask.PrintDocuments,
                                PrintAction = failedTask.PrintAction
                            }, PrintAdapter);
                        }
                        catch (Exception callbackExc)
                        {
                            LoggerFactory.GetLogger().ErrorAsync("打印任务出错！", callbackExc);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 压入错误结果，调用通知
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="printTask"></param>
        protected void OnError(string msg, PrintTask printTask, IPrintAdapter printAdapter)
        {
            // With no subscriber nothing happens; an exception thrown by the callback propagates
            // to the caller.
            PrintFailedCallBack?.Invoke(msg, printTask, printAdapter);
        }


        /// <summary>
        /// 压入打印结果，调用成功通知
        /// </summary>
        /// <param name="printTask"></param>
        protected void OnSuccess(PrintTask printTask, IPrintAdapter printAdapter)
        {
            PrintSuccessCallBack?.Invoke(printTask, printAdapter);
        }

        /// <summary>
        /// 获取等待的任务
        /// </summary>
        /// <param name="printTask"></param>
        /// <returns></returns>
        public PrintTask GetPreTask(PrintTask printTask)
        {
            lock (tasksSyncState)
            {
                // Returns the task queued just before the given one; null when it is first or not
                // in the list, where List.IndexOf gives -1.
                int index = PrintTasks.IndexOf(printTask);
                if (index <= 0)
                    return null;

                return PrintTasks.ElementAt(index - 1);
            }
        }

        private void LogInfo(PrintTask task, string message, params object[] args)
        {
            // Arguments are formatted in only when given, so a message without arguments is logged
            // as is, braces included.
            if (args != null && args.Length > 0)
            {
                message = string.Format(message, args);
            }

            if (task != null)
            {
                // Prefixes the concrete executor type and the task id, as in [DriverPrintExecutor:
                // id] followed by the message.
                message = string.Format("[{0}: {1}]{2}", this.GetType().Name, task.Id, message);
            }
            else
            {
                message = string.Format("[{0}]{1}", this.GetType().Name, message);
            }

            LoggerFactory.GetLogger().InfoAsync(message);
        }

        /// <summary>
        /// 添加打印任务
        /// </summary>
        /// <param name="printTask"></param>
        public void AddPrintTask(PrintTask printTask)
        {
            int start = Environment.TickCount;
            // The list and the repository are updated under one lock, so a worker cannot claim the
            // task before it is saved; the logged time includes waiting for the lock. Adding does
            // not start a worker; Restart does.
            lock (tasksSyncState)
            {
                PrintTasks.Add(printTask);
                this.repository.AddPrintTask(printTask);
            }
            LogInfo(printTask, "添加打印任务，耗时：{0}", Environment.TickCount - start);
        }

        /// <summary>
        /// 移除打印任务
        /// </summary>
        /// <param name="printTask"></param>
        protected virtual void RemovePrintTask(PrintTask printTask)
        {
            // DriverPrintExecutor overrides this to release waiters first; the base version only
            // drops the task from the list.
            lock (tasksSyncState)
            {
                PrintTasks.Remove(printTask);
            }
        }

        /// <summary>
        /// 获取下一个任务
        /// </summary>
        /// <param name="printTask"></param>
        /// <param name="setPrintingState">是否设置为打印中的状态</param>
        /// <returns></returns>
        protected virtual bool GetNextPrintTask(out PrintTask printTask, bool setPrintingState = false)
        {
            lock (tasksSyncState)
            {
                if (IsPausePrint)
                {
                    printTask = null;
                    StopExecutor();

                    return false;
                }

                // Any task not Printing, Success or Fail qualifies, lowest PageIndex first and
                // then earliest AddQueueTime: a PageIndex 1 task queued later still runs before a
                // PageIndex 2 task queued earlier.
                printTask =
                    PrintTasks.Where(o => o.State != PrintState.Printing && o.State != PrintState.Success && o.State != PrintState.Fail).OrderBy(
                        o => o.PageIndex).ThenBy(o => o.AddQueueTime).FirstOrDefault();

                bool result = printTask != null;

                if (!result)
                {
                    StopExecutor();
                }
                else if (setPrintingState)
                {
                    // Setting Printing inside the same lock keeps a second worker from claiming
                    // the task.
                    printTask.State = PrintState.Printing;
                }

                return result;
            }
        }


        /// <summary>
        /// 等待打印开始
        /// </summary>
        /// <param name="printTask"></param>
        public virtual void WaitForPrintStart(PrintTask printTask)
        {
        }

        /// <summary>
        /// 等待打印结束
        /// </summary>
        /// <param name="printTask"></param>
        public virtual void WaitForPrintEnd(PrintTask printTask)
        {
        }

        /// <summary>
        /// 终止执行器的执行
        /// </summary>
        protected virtual void StopExecutor()
        {
            lock (executorLockObject)
            {
                // Only the flag changes; the worker itself ends because its loop sees
                // GetNextPrintTask return false.
                IsActive = false;
            }
        }

        /// <summary>
        /// 取消所有的打印任务。
        /// 如果打印任务状态为[Printing]、[Success]、[Fail]则保持不变，其它的会被全部终止执行。
        /// </summary>
        public void CancelExecutor()
        {
            lock (tasksSyncState)
            {
                lock (executorLockObject)
                {
                    // The pause is set only while a worker runs; its next GetNextPrintTask call
                    // sees it and stops, and Restart clears it.
                    if (IsActive)
                        IsPausePrint = true;
                }

                // Waiting tasks are dropped from memory only; the task being printed continues and
                // finished ones stay.
                PrintTasks.RemoveAll(
                    o =>
                    o.State != PrintState.Printing && o.State != PrintState.Success &&
                    o.State != PrintState.Fail);
            }
        }

        /// <summary>
        /// Explicit interface member, reachable only through IPrintTaskQueue; true when any task
        /// other than currentTask is still waiting, meaning not Printing, Success or Fail.
        /// </summary>
        bool IPrintTaskQueue.HasOtherTask(PrintTask currentTask)
        {
            bool result = false;

            lock (tasksSyncState)
            {
                foreach (var printTask in PrintTasks)
                {
                    if (printTask == currentTask)
                        continue;

                    if (printTask.State == PrintState.Printing)
                        continue;

                    if (printTask.State == PrintState.Success)
                        continue;

                    if (printTask.State == PrintState.Fail)
                        continue;

                    result = true;
                    break;
                }
            }

            return result;
        }
    }
}
