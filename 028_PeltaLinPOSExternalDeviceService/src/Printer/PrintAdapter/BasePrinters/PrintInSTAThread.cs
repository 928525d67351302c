/*
 * Runs actions on one shared STA thread that pumps a WPF Dispatcher, starting that thread on first
 * use. The first caller creates the thread, which runs that caller's action as its first work
 * item, publishes its Dispatcher in printDispatcher and then blocks in Dispatcher.Run. Later
 * callers marshal their actions onto it with Dispatcher.Invoke and wait for completion. A lock on
 * asyncState guards printDispatcher and status (0 no thread, 1 starting, 2 running), and
 * Monitor.Wait/PulseAll let callers wait for startup. Calls made on the STA thread itself run
 * their action directly.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Threading;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    /// <summary>
    /// 驱动xps打印需要在STA线程上运行，构造这个线程。
    /// </summary>
    internal class PrintInSTAThread
    {
        /// <summary>
        /// Serves both as the lock for status and printDispatcher and as the Monitor used to signal
        /// the end of startup.
        /// </summary>
        static readonly object asyncState = new object();

        /// <summary>
        /// ThreadStatic and raised only on the STA thread while it runs its first action. Nested
        /// calls from that action therefore run inline instead of waiting on a dispatcher that is
        /// not yet published.
        /// </summary>
        [ThreadStatic]
        static int currentThreadCounter = 0;

        static Dispatcher printDispatcher = null;
        static int status = 0;


        /// <summary>
        /// Wraps the action so that its own run time is measured on the thread that executes it.
        /// The finally block logs runs over 3 seconds as errors even when the action throws.
        /// </summary>
        internal static void Run(Action action)
        {
            DoAction(() =>
            {
                LoggerFactory.GetLogger().Info("【打印服务】STA线程开始执行Action");
                DateTime actionStartTime = DateTime.Now;
                try
                {
                    action.Invoke();
                }
                finally
                {
                    int secs = (int)(DateTime.Now - actionStartTime).TotalSeconds;
                    if (secs > 3)
                    {
                        LoggerFactory.GetLogger().Error(string.Format("【打印服务】STA线程执行Action，开始执行时间:{0}, 耗时:{1}", actionStartTime, secs));
                    }
                }
            });
        }

        private static void DoAction(Action action)
        {
            LoggerFactory.GetLogger().Info("【打印服务】开始执行STA线程");
            DateTime operationStartTime = DateTime.Now;

            // True only on the STA thread during its first action; see currentThreadCounter.
            if (currentThreadCounter > 0)
            {
                action.Invoke();
            }
            else
            {
                bool needReturn = false;
                bool needRetry = false;
                Exception startException = null;
                Dispatcher startedPrintDispatcher = null;
                lock (asyncState)
                {
                    startedPrintDispatcher = printDispatcher;
                    if (startedPrintDispatcher == null)
                    {
                        // Status 0 makes this caller the creator. It starts the thread and then
                        // waits under the same lock, which Monitor.Wait releases so the new thread
                        // can take it.
                        if (status == 0)
                        {
                            status = 1;

                            try
                            {
                                // Thread body: run the creator's action as the first work item,
                                // then, if that succeeded, publish the dispatcher and pump it
                                // until the loop exits.
                                Thread t = new Thread(() =>
                                {
                                    LoggerFactory.GetLogger().Info("【STA线程】开始启动。。。");
                                    bool needWork = true;
                                    Dispatcher dispatcher = null;
                                    currentThreadCounter++;
                                    try
                                    {
                                        // Reading CurrentDispatcher creates a dispatcher for this
                                        // new thread. Invoking on that dispatcher from its own
                                        // thread runs the action synchronously here, before any
                                        // message loop exists.
                                        dispatcher = Dispatcher.CurrentDispatcher;

                                        //避免当系统异常后程序终止运行
                                        dispatcher.UnhandledException += PrintDispatcher_UnhandledException;

                                        //这里执行首个任务。如果遇到异常，及时退出
                                        dispatcher.Invoke(action);
                                    }
                                    catch (Exception ex)
                                    {
                                        // The first action failed: status goes back to 0 and the
                                        // creator is woken. The exception is stored for the
                                        // creator to rethrow, and the thread ends without pumping.
                                        needWork = false;
                                        startException = ex;
                                        lock (asyncState)
                                        {
                                            status = 0;
                                            Monitor.PulseAll(asyncState);
                                        }

                                        LoggerFactory.GetLogger().ErrorAsync("【STA线程】执行初始事件时，出现异常。", ex);
                                    }
                                    finally
                                    {
                                        // Ends the window for inline nested calls before the
                                        // dispatcher is published; after this, such calls go
                                        // through CheckAccess.
                                        currentThreadCounter--;
                                    }

                                    if (needWork)
                                    {
                                        lock (asyncState)
                                        {
                                            // Publishes only if startup is still in progress.
                                            // Setting status 2 and pulsing releases the creator
                                            // and any waiters, which then read printDispatcher.
                                            if (status == 1)
                                            {
                                                printDispatcher = dispatcher;
                                                status = 2;
                                                Monitor.PulseAll(asyncState);
                                            }
                                            else
                                            {
                                                needWork = false;
                                            }
                                        }

                                        if (needWork)
                                        {
                                            try
                                            {
                                                try
                                                {
                                                    //阻塞进入dispatcher
                                                    LoggerFactory.GetLogger().Info("【STA线程】开始进入Dispatcher循环。");
                                                    // Blocks for the thread's lifetime, running work
                                                    // queued with Invoke. The thread is a background
                                                    // thread, so it does not keep the process alive.
                                                    Dispatcher.Run();
                                                }
                                                catch (Exception ex)
                                                {
                                                    // If the loop dies, the shared dispatcher is cleared
                                                    // only if it is still this one. Status returns to 0,
                                                    // so the next call starts a new thread.
                                                    lock (asyncState)
                                                    {
                                                        if (dispatcher == printDispatcher)
                                                        {
                                                            printDispatcher = null;
                                                            status = 0;
                                                            Monitor.PulseAll(asyncState);
                                                        }
                                                    }
                                                    LoggerFactory.GetLogger().ErrorAsync("【STA线程】Dispatcher循环异常退出。", ex);
                                                }
                                            }
                                            finally
                                            {
                                                LoggerFactory.GetLogger().Info("【STA线程】Dispatcher循环结束。");
                                            }
                                        }
                                    }

                                });
                                t.SetApartmentState(ApartmentState.STA);
                                t.IsBackground = true;
                                t.Start();
                            }
                            catch (Exception ex)
                            {
                                // Thread creation failed: status returns to 0 so a later call can
                                // try again, and the exception propagates to this caller.
                                status = 0;
                                LoggerFactory.GetLogger().ErrorAsync("STA线程初始化失败。", ex);
                                throw;
                            }

                            // The creator waits to be woken by either the success or the failure
                            // path. needReturn records that its action already ran as the first
                            // work item, so the action must not run again below.
                            if (status == 1)
                            {
                                Monitor.Wait(asyncState);
                                needReturn = true;
                            }
                        }
                        else if (status == 1)
                        {
                            // Another caller is mid-startup, so wait for it. If startup did not
                            // reach status 2, the whole call is retried and may become the creator
                            // itself.
                            Monitor.Wait(asyncState);
                            needRetry = status != 2;
                        }

                        // After a successful startup, the dispatcher is read here while still
                        // under the lock.
                        if (status == 2)
                            startedPrintDispatcher = printDispatcher;
                    }
                }

                // If the thread failed to start, the creator gets the exception of its first
                // action and a caller that waited for it tries again.
                if (needReturn && startException != null)
                {
                    // Rethrows with the original stack trace preserved.
                    ExceptionDispatchInfo.Capture(startException).Throw();
                }
                if (needRetry)
                {
                    DoAction(action);
                }
                else if (startedPrintDispatcher == null)
                {
                    LoggerFactory.GetLogger().ErrorAsync("无法读取到STA线程。");
                }
                else if (!needReturn)
                {
                    // On the dispatcher's own thread the action runs inline; from any other
                    // thread, Invoke blocks until the dispatcher has run it.
                    if (startedPrintDispatcher.CheckAccess())
                        action.Invoke();
                    else
                        startedPrintDispatcher.Invoke(action);
                }
            }

            // Times the whole call, including any wait for startup, and logs calls over 3 seconds.
            // Seconds are truncated, so a 3.9 s call is not logged.
            int secs = (int)(DateTime.Now - operationStartTime).TotalSeconds;
            if (secs > 3)
            {
                LoggerFactory.GetLogger().Info(string.Format("【打印服务】STA线程执行，开始执行时间:{0}, 耗时:{1}", operationStartTime, secs));
            }
        }

        /// <summary>
        /// STA线程的任务列队发生未处理的异常
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void PrintDispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking the exception as handled keeps the dispatcher loop running after a failing
            // work item instead of ending it.
            LoggerFactory.GetLogger().ErrorAsync("驱动xps打印未处理异常！", e.Exception);
            e.Handled = true;
        }
    }
}
