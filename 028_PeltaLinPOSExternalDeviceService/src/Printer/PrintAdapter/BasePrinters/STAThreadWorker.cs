/*
 * Runs actions synchronously on a dedicated background STA thread fed from a queue. Invoke
 * enqueues an ActionWork, wakes or starts the worker and blocks until that work completes,
 * rethrowing failures wrapped in an Exception. The worker ends after ten idle minutes, and the
 * next Invoke starts a new one. A 15-second timer detaches and aborts a worker whose current work
 * has run over 60 seconds, then starts a replacement if work is waiting. Objects registered
 * through AddThreadHolding belong to the worker thread and are disposed when it ends.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Threading;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    /// <summary>
    /// STA线程的操作
    /// </summary>
    internal class STAThreadWorker
    {
        private const int CT_IdleTicks = 600000; //线程空闲10分钟后超时

        /// <summary>
        /// Pending work in arrival order. This object is also the lock and Monitor signal for
        /// runningThread and the holdings dictionary.
        /// </summary>
        Queue<ActionWork> queue = new Queue<ActionWork>();

        /// <summary>
        /// 记录STA线程里的线程对象，每个线程可以有自己的系列变量值。
        /// </summary>
        Dictionary<Thread, ThreadHoldingCache> dicThreadHoldings = new Dictionary<Thread, ThreadHoldingCache>();

        /// <summary>
        /// 负责STA操作的线程
        /// </summary>
        volatile Thread runningThread;

        /// <summary>
        /// 记录当前STA线程的任务
        /// </summary>
        ActionWork runningWork;

        /// <summary>
        /// 检查STA执行超时的定时器。
        /// </summary>
        System.Threading.Timer checkTimer;

        /// <summary>
        /// 调用启用STA线程的任务，并等待执行结果。
        /// </summary>
        /// <param name="action"></param>
        public void Invoke(Action action)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            ActionWork actionWork = new ActionWork(action);

            //防止调用者是STA线程，造成死锁
            if (runningThread != null && runningThread == Thread.CurrentThread)
            {
                // Runs inline, so exceptions reach the caller directly instead of being wrapped.
                actionWork.Execute();
                return;
            }

            lock (queue)
            {
                queue.Enqueue(actionWork);

                // A newly started thread needs no pulse, because it checks the queue before it
                // waits.
                if (CheckThreadExist()) //检查STA线程是否已经启动
                    Monitor.PulseAll(queue); //如果线程已存在，通知新增任务。
                else
                    CheckTimer(); //如需新建线程，通知已有定时器。
            }

            // Blocks outside the lock until the worker calls EndExecute. If the work failed, a new
            // Exception wrapping the original is thrown here.
            actionWork.Wait();
        }

        /// <summary>
        /// 检查是否STA线程，并获取当前STA线程的变量队列。
        /// </summary>
        /// <param name="createNotExist">当获取不到时，是创建，还是返回null。</param>
        /// <returns></returns>
        private ThreadHoldingCache CheckThreadHolding(bool createNotExist)
        {
            var thread = Thread.CurrentThread;
            ThreadHoldingCache holding;
            lock (queue)
            {
                // Holdings can only be registered or read from the worker thread itself.
                if (runningThread != thread)
                    throw new ArgumentException("当前不是STA线程，无法添加线程变量。");
                if (!dicThreadHoldings.TryGetValue(thread, out holding))
                {
                    if (createNotExist)
                        dicThreadHoldings[thread] = holding = new ThreadHoldingCache();
                }
            }
            return holding;
        }

        /// <summary>
        /// 添加一个线程缓存变量，并表示在线程结束时，调用其Dispose的方法
        /// </summary>
        /// <param name="obj"></param>
        public void AddThreadHolding(object obj)
        {
            CheckThreadHolding(true).Add(obj);
        }

        /// <summary>
        /// 添加一个线程缓存变量。
        /// </summary>
        /// <param name="key"></param>
        /// <param name="obj"></param>
        public void AddThreadHolding(string key, object obj)
        {
            CheckThreadHolding(true).Add(key, obj);
        }

        /// <summary>
        /// 获取一个线程缓存变量的值。
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object GetThreadHolding(string key)
        {
            var holding = CheckThreadHolding(false);
            return holding != null ? holding.GetValue(key) : null;
        }

        /// <summary>
        /// 释放指定线程的缓存变量
        /// </summary>
        /// <param name="t"></param>
        private void FreeThreadHolding(Thread t)
        {
            ThreadHoldingCache holding;
            lock (queue)
            {
                // Clears runningThread only if it still names this thread, so a replacement
                // started after a timeout is not discarded.
                if (runningThread == t)
                    runningThread = null;
                if (dicThreadHoldings.TryGetValue(t, out holding))
                    dicThreadHoldings.Remove(t);
            }
            // Disposal happens outside the lock, so slow Dispose calls do not hold up Invoke.
            if (holding != null)
                holding.Dispose();
        }

        /// <summary>
        /// 检查STA线程是否已启动。如果不存在，则重新启动该线程。
        /// </summary>
        /// <returns>如果存在线程，返回true；否则返回false。</returns>
        private bool CheckThreadExist()
        {
            // Both callers hold the queue lock here, so two workers cannot be started at once.
            if (runningThread == null)
            {
                runningThread = new Thread(OnExecute);
                try
                {
                    runningThread.SetApartmentState(ApartmentState.STA);
                    runningThread.IsBackground = true;
                    runningThread.Start();
                }
                catch
                {
                    runningThread = null;
                    throw;
                }
                // False means a thread was just started, not that none exists.
                return false;
            }
            return true;
        }

        /// <summary>
        /// STA线程每次执行一个任务的时候都会设置runningWork。检查是否超时。
        /// </summary>
        private void CheckTimer()
        {
            // First tick after 15 seconds, then every 15 seconds.
            if (checkTimer == null)
                checkTimer = new System.Threading.Timer(OnCheckActionExpired, null, 15000, 15000);
        }

        private void OnCheckActionExpired(object state)
        {
            try
            {
                if (CheckExpired())
                {
                    lock (queue)
                    {
                        // After a stuck thread is aborted, a replacement starts only if work is
                        // waiting; otherwise the next Invoke starts one.
                        if (queue.Count > 0 && CheckThreadExist()) //当出现超时情况时，需要重新启动线程。
                            Monitor.PulseAll(queue);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("【STA线程】STA超时检查的定时器，出现未处理的异常", ex);
            }
        }

        /// <summary>
        /// 检查当前STA任务是否超时。如果超时，则结束任务。
        /// </summary>
        /// <returns></returns>
        private bool CheckExpired()
        {
            // Read once, so the expiry check and the comparison under the lock refer to the same
            // work.
            ActionWork action = runningWork;
            if (action != null && action.IsExpired)
            {
                Thread expiredThread;
                lock (queue)
                {
                    // The task may have ended meanwhile; then the thread is not stuck.
                    if (runningWork != action)
                        return false;
                    // Detaching first makes the old thread's loop stop taking work, while a new
                    // worker can take over the queue.
                    expiredThread = runningThread;
                    runningThread = null;
                }
                if (expiredThread != null)
                {
                    LoggerFactory.GetLogger().ErrorAsync(string.Format("【STA线程：{0}】STA线程的任务执行超时，为了安全，中止STA线程。", expiredThread.ManagedThreadId));
                    if (expiredThread.ThreadState == ThreadState.Running)
                        expiredThread.Interrupt();
                    // Abort raises ThreadAbortException in the worker. OnExecute catches it and
                    // fails the stuck work with a TimeoutException, so its waiting caller is
                    // released.
                    expiredThread.Abort();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// STA线程的启动线程，进入事件循环。
        /// </summary>
        private void OnExecute()
        {
            Thread currentThread = Thread.CurrentThread;
            try
            {
                LoggerFactory.GetLogger().InfoAsync(string.Format("【STA线程：{0}】线程开始执行", currentThread.ManagedThreadId));
                do
                {
                    ActionWork action;
                    lock (queue)
                    {
                        // A thread that has been replaced takes no more work, so an aborted worker
                        // and its successor never both dequeue.
                        if (queue.Count > 0 && runningThread == currentThread)
                            action = queue.Dequeue();
                        else
                            action = null;
                    }
                    if (action != null)
                    {
                        bool error = false;
                        runningWork = action;
                        try
                        {
                            runningWork.StartExecute();
                            runningWork.Execute();
                            runningWork.EndExecute(null);
                        }
                        catch (ThreadAbortException abortException)
                        {
                            // ResetAbort stops the abort from being rethrown at the end of the
                            // catch. The thread then leaves through break and its finally, which
                            // frees its holdings.
                            Thread.ResetAbort();
                            // The waiting caller receives this TimeoutException as the inner
                            // error.
                            runningWork.EndExecute(new TimeoutException("任务超时", abortException));
                            LoggerFactory.GetLogger().ErrorAsync("STA线程被中止。", abortException);
                            error = true;
                        }
                        catch (Exception ex)
                        {
                            runningWork.EndExecute(ex);
                            LoggerFactory.GetLogger().ErrorAsync("STA线程任务执行异常。", ex);
                        }
                        finally
                        {
                            runningWork = null;
                        }

                        if (error)
                        {
                            break; //当线程被中断后，不应再继续处理逻辑。
                        }
                    }
                    else
                    {
                        lock (queue)
                        {
                            // Waits up to ten minutes for a pulse. The thread retires only if the
                            // wait timed out, the queue is still empty and the thread is still the
                            // worker. A pulse sends it back round the loop.
                            if (queue.Count == 0 && runningThread == currentThread && !Monitor.Wait(queue, CT_IdleTicks)
                                && queue.Count == 0 && runningThread == currentThread) //10分钟内没有逻辑操作，线程自动结束。
                                runningThread = null;
                        }
                    }
                } while (currentThread == runningThread);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(string.Format("【STA线程：{0}】出现处理异常", currentThread.ManagedThreadId), ex);
            }
            finally
            {
                LoggerFactory.GetLogger().InfoAsync(string.Format("【STA线程：{0}】线程执行结束", currentThread.ManagedThreadId));
                // Runs on each exit path, including after an abort, so the thread's holdings are
                // released.
                FreeThreadHolding(currentThread);
            }
        }

        /// <summary>
        /// 处理在STA线程中执行的任务
        /// </summary>
        private class ActionWork
        {
            private Action action;
            private DateTime startTime;
            private Exception lastError;

            private object waitObject = new object();
            /// <summary>
            /// Changed only under waitObject, where EndExecute also pulses, so a waiter cannot miss
            /// the signal.
            /// </summary>
            private volatile int status = 0; //0-未执行；1-执行中；2-执行成功；3-执行失败。

            public ActionWork(Action action)
            {
                this.action = action;
            }

            public void Execute()
            {
                action();
            }

            /// <summary>
            /// 已执行状态时，如果执行时间超过60秒，则认为超时
            /// </summary>
            public bool IsExpired
            {
                get
                {
                    // Only started work can expire. Example: work at status 1 that started 61
                    // seconds ago gives true.
                    return status == 1 && (DateTime.Now - startTime).TotalSeconds > 60;
                }
            }

            public void Wait()
            {
                lock (waitObject)
                {
                    // Because status is checked under the same lock as EndExecute, work that
                    // finished before Wait is called returns at once.
                    if (status < 2)
                        Monitor.Wait(waitObject);
                }

                if (status == 3)
                    throw new Exception("执行STA线程任务时，出现未知异常。", lastError);
            }

            public void StartExecute()
            {
                lock (waitObject)
                {
                    this.status = 1;
                }
                this.startTime = DateTime.Now;
            }

            public void EndExecute(Exception error)
            {
                lock (waitObject)
                {
                    this.status = error == null ? 2 : 3;
                    this.lastError = error;
                    Monitor.PulseAll(waitObject);
                }
            }
        }

        /// <summary>
        /// Per-thread store of objects, keyed or not. The disposable ones are disposed when the
        /// owning worker thread ends.
        /// </summary>
        private class ThreadHoldingCache : IDisposable
        {
            List<object> list;
            Dictionary<string, object> dic;

            public void Add(object item)
            {
                if (list == null)
                    list = new List<object>();
                list.Add(item);
            }

            public void Add(string key, object value)
            {
                if (dic == null)
                    dic = new Dictionary<string, object>();
                // Dictionary.Add throws if the key is already registered on this thread.
                dic.Add(key, value);
            }

            public object GetValue(string key)
            {
                object value;
                if (dic != null && dic.TryGetValue(key, out value))
                    return value;
                return null;
            }

            private void Free(object obj)
            {
                // Non-disposable items are simply dropped. A failing Dispose is logged, and the
                // remaining items are still freed.
                var disposable = obj as IDisposable;
                if (disposable != null)
                {
                    try
                    {
                        disposable.Dispose();
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().ErrorAsync("【STA线程】释放线程变量报错", ex);
                    }
                }
            }

            public void Dispose()
            {
                if (list != null)
                {
                    foreach (var item in list)
                    {
                        Free(item);
                    }
                }
                if (dic != null)
                {
                    foreach (var kv in dic)
                    {
                        Free(kv.Value);
                    }
                }
            }
        }
    }
}
