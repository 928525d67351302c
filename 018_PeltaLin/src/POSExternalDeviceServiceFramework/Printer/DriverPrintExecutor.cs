/*
 * Runs print tasks on background worker threads, each looping over the shared task list and
 * printing through the inherited ProcessTask. Each worker owns a pair of AutoResetEvent objects in
 * thread-static fields. When it claims a task in GetNextPrintTask it attaches them to that task,
 * and in this class RemovePrintTask or the worker's exit sets them. WaitForPrintStart and
 * WaitForPrintEnd block callers on those events. Restart adds a worker unless the limit is passed,
 * and the threads list, guarded by executorLockObject, tracks live workers until each one's
 * CheckTask finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class DriverPrintExecutor : PrintExecutor
    {
        /// <summary>
        /// Restart stops adding workers only when more than this many are recorded and the executor
        /// is active; with 5 live workers a sixth is still started, with 6 it is not.
        /// </summary>
        private const int MaxThreadCount = 5;

        /// <summary>
        /// Thread-static, so each worker sees only the events it created at the top of CheckTask;
        /// on any other thread, and after the worker's exit, the field is null.
        /// </summary>
        [ThreadStatic]
        internal static AutoResetEvent printStartAsyncState;

        [ThreadStatic]
        internal static AutoResetEvent printEndAsyncState;

        /// <summary>
        /// Live worker threads; added in Restart and removed in CheckTask's finally block, both
        /// under executorLockObject.
        /// </summary>
        private readonly List<Thread> threads = new List<Thread>();

        public override void Restart()
        {
            lock (executorLockObject)
            {
                LoggerFactory.GetLogger().Info(string.Format("【打印服务】DriverPrintExecutor.Restart，当前线程数:{0}, IsActive:{1}", threads.Count, IsActive));

                // Clearing the pause first lets a worker started here get past the IsPausePrint
                // check in GetNextPrintTask.
                IsPausePrint = false;

                if (threads.Count > MaxThreadCount && IsActive)
                    return;

                // The Thread object itself is the start argument, so CheckTask can remove exactly
                // this entry from the list when it ends.
                var thread = new Thread(CheckTask);
                thread.IsBackground = true;
                thread.Start(thread);
                threads.Add(thread);

                IsActive = true;
            }
        }

        protected override bool GetNextPrintTask(out PrintTask printTask, bool setPrintingState = false)
        {
            lock (tasksSyncState)
            {
                if (IsPausePrint)
                {
                    printTask = null;
                    StopExecutor();

                    return false;
                }

                // Only Normal and Retry tasks are picked, lowest PageIndex first and then earliest
                // AddQueueTime; marking the task Printing under tasksSyncState keeps another
                // worker from picking it too.
                printTask =
                    PrintTasks.Where(o => o.State == PrintState.Normal || o.State == PrintState.Retry).OrderBy(
                        o => o.PageIndex).ThenBy(o => o.AddQueueTime).FirstOrDefault();

                bool result = printTask != null;

                if (!result)
                {
                    StopExecutor();
                }
                else if (setPrintingState)
                {
                    printTask.State = PrintState.Printing;
                    // The task takes the calling worker's own events, so waiters are released by
                    // the thread that actually prints the task. They are reset first, so a signal
                    // left by the worker's earlier task does not release a wait for this one.
                    printStartAsyncState.Reset();
                    printEndAsyncState.Reset();
                    printTask.PrintStartAsyncState = printStartAsyncState;
                    printTask.PrintEndAsyncState = printEndAsyncState;
                }

                return result;
            }
        }

        protected override void RemovePrintTask(PrintTask printTask)
        {
            // Both events are set before the references are dropped, so a caller already blocked
            // in WaitForPrintStart or WaitForPrintEnd on this task is released when the task
            // leaves the list.
            if (printTask.PrintStartAsyncState != null)
            {
                printTask.PrintStartAsyncState.Set();
                printTask.PrintStartAsyncState = null;
            }

            if (printTask.PrintEndAsyncState != null)
            {
                printTask.PrintEndAsyncState.Set();
                printTask.PrintEndAsyncState = null;
            }

            base.RemovePrintTask(printTask);
        }

        protected override void CheckTask(object state)
        {
            if (this.PrintAdapter == null)
            {
                this.PrintAdapter = GetDefaultPrintAdapter();
            }
            // Created on the worker thread itself because the fields are thread-static;
            // GetNextPrintTask, called on this thread in the loop below, resets and attaches them
            // and needs them non-null.
            printEndAsyncState = new AutoResetEvent(false);
            printStartAsyncState = new AutoResetEvent(false);


            PrintTask printTask = null;

            try
            {
                while (GetNextPrintTask(out printTask, true))
                {
                    if (printTask != null)
                    {
                        ProcessTask(printTask);
                        // 取消时，强行销毁打印任务任务的等待事件句柄
                        printTask.PrintStartAsyncState = null;
                        printTask.PrintEndAsyncState = null;
                    }

                    // Sleep(0) only yields the rest of the time slice, so unlike the base loop
                    // there is no delay between tasks.
                    Thread.Sleep(0);
                }
            }
            finally
            {
                lock (executorLockObject)
                {
                    if (printTask != null)
                    {
                        printTask.PrintStartAsyncState = null;
                        printTask.PrintEndAsyncState = null;
                    }

                    var thread = state as Thread;
                    if (thread != null)
                    {
                        // Each event is set before it is disposed, so a waiter still holding it
                        // wakes up; a waiter reaching WaitOne after disposal gets
                        // ObjectDisposedException, which both wait methods swallow.
                        printStartAsyncState.Set();
                        printStartAsyncState.Dispose();
                        printStartAsyncState = null;

                        printEndAsyncState.Set();
                        printEndAsyncState.Dispose();
                        printEndAsyncState = null;

                        threads.Remove(thread);
                    }
                }
            }
        }

        public override void WaitForPrintStart(PrintTask printTask)
        {
            // A null task, or one whose event reference has already been cleared, returns at once
            // without waiting.
            if (printTask == null)
                return;

            var printEvent = printTask.PrintStartAsyncState;
            if (printEvent != null)
            {
                // A start the worker has already signalled releases the wait at once.
                try
                {
                    printEvent.WaitOne();
                }
                catch (ObjectDisposedException)
                {
                    // The worker sets the event before disposing it, so the task is finished.
                }
            }
        }

        public override void WaitForPrintEnd(PrintTask printTask)
        {
            if (printTask == null)
                return;

            // Like WaitForPrintStart but released by the end event; with no event attached it
            // returns at once.
            var printEvent = printTask.PrintEndAsyncState;
            if (printEvent != null)
            {
                try
                {
                    printEvent.WaitOne();
                }
                catch (ObjectDisposedException)
                {
                    // The worker sets the event before disposing it, so the task is finished.
                }
            }
        }
    }
}
