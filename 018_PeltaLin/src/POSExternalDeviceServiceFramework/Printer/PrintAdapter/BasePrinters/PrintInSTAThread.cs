/*
 * Runs actions on one shared background STA thread that hosts a WPF Dispatcher, creating the
 * thread on first use. The first caller starts the thread, which runs that caller's action before
 * its dispatcher is published. Later callers marshal their action onto the thread with
 * Dispatcher.Invoke. status and printDispatcher are guarded by asyncState with Monitor.Wait and
 * PulseAll: 1 means starting, 2 means the dispatcher is ready, 0 means none. If the first action
 * or the message loop fails, the state goes back to 0 and the next call starts a new thread.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Threading;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    class PrintInSTAThread
    {
        private static readonly object asyncState = new object();
        /// <summary>
        /// Per-thread nesting count, raised only on the STA thread while the creator's first action
        /// runs. A call from inside that action runs inline instead of waiting on asyncState for
        /// its own thread, which would never wake.
        /// </summary>
        [ThreadStatic]
        private static int currentThreadCounter = 0;

        private static Dispatcher printDispatcher;

        private static int status; //0-初始化 1-初始化中 2-初市化成功

        /// <summary>
        /// Wraps the action with a start log and an error-level log when it takes more than 3 whole
        /// seconds. The cost is truncated, so 3.9 s is not logged. Exceptions still propagate after
        /// the timing is written.
        /// </summary>
        internal static void Run(Action action)
        {
            DoAction(() =>
            {
                LoggerFactory.GetLogger().Info("【打印服务】STA线程开始执行Action");
                var beginTime = DateTime.Now;
                try
                {
                    action.Invoke();
                }
                finally
                {
                    var cost = (int)(DateTime.Now - beginTime).TotalSeconds;
                    if (cost > 3)
                    {
                        LoggerFactory.GetLogger().Error(string.Format("【打印服务】STA线程执行Action，开始执行时间:{0}, 耗时:{1}", beginTime, cost));
                    }
                }
                
            });
        }

        private static void DoAction(Action action)
        {
            LoggerFactory.GetLogger().Info("【打印服务】开始执行STA线程");
            var beginTime = DateTime.Now;
            // Already inside the first action on the STA thread, so the action runs directly.
            if (currentThreadCounter > 0)
            {
                action.Invoke();
            }
            else
            {
                bool blockFlag = false;
                bool needRetry = false;
                Exception initException = null;
                Dispatcher currentPrintDispatcher;
                lock (PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.asyncState)
                {
                    // Fast path when the dispatcher exists. The value read under the lock is used
                    // below, outside the lock.
                    if ((currentPrintDispatcher = PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.printDispatcher) == null)
                    {
                        // Status 0 makes this caller the creator. The new thread runs the
                        // creator's action itself, so blockFlag keeps the creator from invoking it
                        // again.
                        if (PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.status == 0)
                        {
                            PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.status = 1;
                            try
                            {
                                Thread thread = new Thread(() =>
                                {
                                    bool isOk = true;
                                    Dispatcher dispatcher = null;
                                    PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.currentThreadCounter++;
                                    try
                                    {
                                        dispatcher = Dispatcher.CurrentDispatcher;
                                        dispatcher.UnhandledException += new DispatcherUnhandledExceptionEventHandler(PrintDispatcher_UnhandledException);
                                        // The creator's action runs on the new thread before the
                                        // dispatcher is published, so other callers wait until it
                                        // finishes.
                                        dispatcher.Invoke(action);
                                    }
                                    catch (Exception ex2)
                                    {
                                        isOk = false;
                                        initException = ex2;
                                        // A failed first action resets status to 0 and wakes the
                                        // waiters, which then retry. The exception is kept for the
                                        // creator to rethrow.
                                        lock (PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.asyncState)
                                        {
                                            PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.status = 0;
                                            Monitor.PulseAll(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.asyncState);
                                        }
                                        LoggerFactory.GetLogger().ErrorAsync(string.Format("STA线程执行初始事件时，出现异常。"), ex2);
                                    }
                                    finally
                                    {
                                        PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.currentThreadCounter--;
                                    }
                                    if (isOk)
                                    {
                                        lock (PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.asyncState)
                                        {
                                            // Publishes the dispatcher only while still starting,
                                            // and status 2 lets the waiters pick it up.
                                            // Dispatcher.Run then keeps the message loop going on
                                            // this thread.
                                            if (PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.status == 1)
                                            {
                                                PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.printDispatcher = dispatcher;
                                                PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.status = 2;
                                                Monitor.PulseAll(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.asyncState);
                                            }
                                            else
                                            {
                                                isOk = false;
                                            }
                                        }
                                        if (isOk)
                                        {
                                            try
                                            {
                                                Dispatcher.Run();
                                            }
                                            catch(Exception ex)
                                            {
                                                // A crashed loop clears the published dispatcher
                                                // only if it is still this one, so the next call
                                                // builds a fresh thread.
                                                lock (PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.asyncState)
                                                {
                                                    if (dispatcher == PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.printDispatcher)
                                                    {
                                                        PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.printDispatcher = null;
                                                        PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.status = 0;
                                                        Monitor.PulseAll(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.asyncState);
                                                    }
                                                }
                                                LoggerFactory.GetLogger().ErrorAsync("STA线程循环异常退出。" , ex);
                                            }
                                        }
                                    }
                                });
                                // The apartment state must be set before Start. A background
                                // thread does not keep the process alive.
                                thread.SetApartmentState(ApartmentState.STA);
                                thread.IsBackground = true;
                                thread.Start();
                            }
                            catch (Exception ex)
                            {
                                // If the thread can't be created or started, the state is reset
                                // before rethrowing so that a later call can try again.
                                PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.status = 0;
                                LoggerFactory.GetLogger().ErrorAsync("STA线程初始化失败。" , ex);
                                throw;
                            }
                            // Monitor.Wait releases asyncState so the new thread can take it. The
                            // creator wakes on the PulseAll that follows success or failure of the
                            // first action.
                            if (PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.status == 1)
                            {
                                Monitor.Wait(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.asyncState);
                                blockFlag = true;
                            }
                        }
                        else if (PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.status == 1)
                        {
                            // Another caller is creating the thread, so this one waits. If it
                            // wakes without a running thread, it tries again.
                            Monitor.Wait(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.asyncState);
                            needRetry = PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.status != 2;
                        }
                        // For a waiter that was not the creator, this is where a ready dispatcher
                        // is picked up. The creator picks it up too but skips the invoke.
                        if (PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.status == 2)
                        {
                            currentPrintDispatcher = PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.PrintInSTAThread.printDispatcher;
                        }
                    }
                }
                // Rethrows with the original stack trace, so the creator sees its action's failure
                // as if it had run locally.
                if (blockFlag && initException != null)
                {
                    ExceptionDispatchInfo.Capture(initException).Throw();
                }
                // The creator gets the exception of its failed first action; a caller that
                // waited for a thread that failed tries again.
                if (needRetry)
                {
                    // The retry runs outside the lock, so this caller may become the creator of
                    // the next thread.
                    DoAction(action);
                }
                else if (currentPrintDispatcher == null)
                {
                    // With no dispatcher and no retry, the action is dropped and only an error is
                    // logged.
                    LoggerFactory.GetLogger().ErrorAsync("无法读取到STA线程。");
                }
                else if (!blockFlag)
                {
                    // CheckAccess is true on the STA thread itself, which runs the action inline.
                    // Other threads block in Invoke until the dispatcher has run it.
                    if (currentPrintDispatcher.CheckAccess())
                    {
                        action.Invoke();
                    }
                    else
                    {
                        currentPrintDispatcher.Invoke(action);
                    }
                }
            }
            // Logged at info level when the whole call, including any waiting, took more than 3
            // whole seconds.
            var cost = (int)(DateTime.Now - beginTime).TotalSeconds;
            if (cost > 3)
            {
                LoggerFactory.GetLogger().Info(string.Format("【打印服务】STA线程执行，开始执行时间:{0}, 耗时:{1}", beginTime, cost));
            }
        }

        /// <summary>
        /// Marking the exception as handled keeps an exception escaping a dispatched operation from
        /// ending the dispatcher's message loop.
        /// </summary>
        private static void PrintDispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            LoggerFactory.GetLogger().ErrorAsync("驱动xps打印未处理异常！" , e.Exception);
            e.Handled = true;
        }
    }
}
