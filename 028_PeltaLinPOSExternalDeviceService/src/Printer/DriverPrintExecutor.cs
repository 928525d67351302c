/*
 * Runs print tasks for driver-based printers on a small pool of background worker threads that
 * pull from one shared queue. Restart adds a worker under executorLockObject. Each worker, in
 * CheckTask, creates its own thread-static pair of start and end events and repeatedly claims the
 * next pending task through GetNextPrintTask. Claiming a task marks it Printing and attaches that
 * worker's events, so WaitForPrintStart and WaitForPrintEnd can block on them. When no task is
 * left, the worker sets and disposes its events and deregisters itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using PeltaLin.Infrastructure.Threading;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 驱动打印的打印队列
    /// </summary>
    public class DriverPrintExecutor : PrintExecutor
    {
        /// <summary>
        /// Cap used by Restart: while the executor is active, a new worker is started only when at
        /// most this many are registered, so up to six can run at once.
        /// </summary>
        private const int MaxThreadCount = 5;

        /// <summary>
        /// Each worker thread gets its own instance, created at the start of CheckTask and disposed
        /// in its finally block; on threads that never ran CheckTask it stays null.
        /// </summary>
        [ThreadStatic]
        internal static AutoResetEvent printStartAsyncState;

        [ThreadStatic]
        internal static AutoResetEvent printEndAsyncState;

        /// <summary>
        /// Live workers, guarded by executorLockObject; each worker removes itself when CheckTask
        /// ends.
        /// </summary>
        private readonly List<Thread> threads = new List<Thread>();

        /// <summary>
        /// 开始工作
        /// </summary>
        public override void Restart()
        {
            lock (executorLockObject)
            {
                // Example: with six registered workers and IsActive true the call returns; with
                // five, a sixth is started.
                if (threads.Count > MaxThreadCount && IsActive)
                    return;

                var thread = new Thread(CheckTask)
                                 {
                                     IsBackground = true,
                                 };
                // The Thread object is passed as its own start state so CheckTask can remove
                // exactly this entry from threads when it ends.
                thread.Start(thread);
                threads.Add(thread);
                IsActive = true;
            }
        }

        /// <summary>
        /// Runs under tasksSyncState so two workers cannot claim the same task. It skips Printing,
        /// Success and Fail tasks and takes the lowest PageIndex, then the earliest AddQueueTime.
        /// With setPrintingState true, the attached events belong to the calling thread, so the
        /// caller must be a worker that CheckTask has initialised.
        /// </summary>
        protected override bool GetNextPrintTask(out PrintTask printTask, bool setPrintingState = false)
        {
            lock (tasksSyncState)
            {
                //打印速度较快驱动打印机 不能多线程并发打印 需做平衡
                printTask = PrintTasks.Where(o =>
                    o.State != PrintState.Printing
                    && o.State != PrintState.Success
                    && o.State != PrintState.Fail
                    )
                    .OrderBy(o => o.PageIndex)
                    .ThenBy(o => o.AddQueueTime)
                    .FirstOrDefault();

                // With no pending task the executor is stopped, and false ends the caller's loop.
                bool result = printTask != null;
                if (!result)
                    StopExecutor();
                else if (setPrintingState)
                {
                    // Marking the task Printing inside the lock keeps another worker's next
                    // selection from picking it.
                    printTask.State = PrintState.Printing;
                    // Reset here, so a signal left by the worker's earlier task does not release a
                    // wait for this one.
                    printStartAsyncState.Reset();
                    printEndAsyncState.Reset();
                    printTask.PrintStartAsyncState = printStartAsyncState;
                    printTask.PrintEndAsyncState = printEndAsyncState;
                }

                return result;
            }
        }

        /// <summary>
        /// Setting both events before detaching them wakes any thread blocked in WaitForPrintStart
        /// or WaitForPrintEnd for this task, so removal leaves no waiter hanging.
        /// </summary>
        protected override void RemovePrintTask(PrintTask printTask)
        {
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

        /// <summary>
        /// Worker loop; state is the worker's own Thread from Restart. The events are created
        /// before the loop because GetNextPrintTask attaches them to each claimed task.
        /// </summary>
        protected override void CheckTask(object state)
        {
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
                        // Detaching after processing makes a later wait on this finished task
                        // return at once instead of blocking on events reused for the next task.
                        printTask.PrintStartAsyncState = null;
                        printTask.PrintEndAsyncState = null;
                    }
                    Thread.Sleep(0); //让出时间片
                }
            }
            finally
            {
                // Cleanup runs even if ProcessTask throws, under the lock Restart uses, so the
                // threads list stays consistent.
                lock (executorLockObject)
                {
                    if (printTask != null)
                    {
                        printTask.PrintStartAsyncState = null;
                        printTask.PrintEndAsyncState = null;
                    }
                    var cur = state as Thread;
                    if (cur != null)
                    {
                        // Set comes before Dispose so a thread already blocked is released; a
                        // later WaitOne hits ObjectDisposedException, which the wait methods
                        // catch.
                        printStartAsyncState.Set();
                        printStartAsyncState.Dispose();
                        printStartAsyncState = null;

                        printEndAsyncState.Set();
                        printEndAsyncState.Dispose();
                        printEndAsyncState = null;

                        threads.Remove(cur);
                    }
                }
            }
        }

        public override void WaitForPrintStart(PrintTask printTask)
        {
            if (printTask == null)
                return;
            // The reference is read once because the worker may null the property concurrently; a
            // null event makes the call return without waiting.
            var startAsyncState = printTask.PrintStartAsyncState;
            if (startAsyncState != null)
            {
                // A start the worker has already signalled releases the wait at once.
                try
                {
                    startAsyncState.WaitOne();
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
            // Same pattern as WaitForPrintStart, using the end event.
            var endAsyncState = printTask.PrintEndAsyncState;
            if (endAsyncState != null)
            {
                try
                {
                    endAsyncState.WaitOne();
                }
                catch (ObjectDisposedException)
                {
                    // The worker sets the event before disposing it, so the task is finished.
                }
            }
        }
    }
}
