/*
 * Runs actions on one background thread in a single-threaded apartment and blocks each caller
 * until its action has finished. Invoke queues the work and starts the thread on demand; the
 * thread takes items in order. After 10 minutes with no work it detaches itself and exits, so the
 * next Invoke starts a new thread. A 15-second timer aborts the thread when one action has run for
 * more than 60 seconds, fails that action with a TimeoutException, and starts a fresh thread if
 * work is still queued. Objects registered as thread holdings are disposed on the worker thread as
 * it exits.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Threading;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    /// <summary>
    /// STA线程助手
    /// </summary>
    internal class STAThreadWorker
    {
        #region Execute Logic

        /// <summary>
        /// Milliseconds the worker waits for a pulse on an empty queue before giving itself up.
        /// </summary>
        private const Int32 CT_IdleTicks = 600000;

        /// <summary>
        /// Pending work in arrival order; the object is also the lock for runningThread and
        /// dicThreadHoldings and the Monitor signal that wakes an idle worker.
        /// </summary>
        private Queue<ActionWork> queue = new Queue<ActionWork>();
        /// <summary>
        /// The current worker; setting it to null detaches that thread, which then takes no more
        /// work and exits at its next loop check.
        /// </summary>
        private volatile Thread runningThread;
        /// <summary>
        /// The item now executing, read without the lock by the timeout check.
        /// </summary>
        private ActionWork runningWork;

        public void Invoke(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            var task = new ActionWork(action);
            
            // A call made from the worker itself runs inline, because queuing it would leave the
            // worker blocked waiting for work only it can run.
            if (this.runningThread != null && this.runningThread == Thread.CurrentThread)
            {
                task.Execute();
                return;
            }

            lock (this.queue)
            {
                this.queue.Enqueue(task);
                // A running worker may be idle in Monitor.Wait, so it is pulsed; a newly started
                // one reaches the queue on its own, and only on that path is the timeout timer
                // created.
                if (CheckThreadExist())
                {
                    Monitor.PulseAll(this.queue);
                }
                else
                {
                    CheckTimer();
                }
            }
            
            // Blocks until the worker ends this item; an error in the action is rethrown here,
            // wrapped in a new Exception.
            task.Wait();
        }

        /// <summary>
        /// Holdings keyed by thread, so a replacement worker does not inherit the objects of an
        /// aborted one.
        /// </summary>
        private Dictionary<Thread, ThreadHoldingCache> dicThreadHoldings = new Dictionary<Thread, ThreadHoldingCache>();
        /// <summary>
        /// Only the current worker may use holdings; any other thread gets ArgumentException. With
        /// createNotExist false, a missing cache yields null.
        /// </summary>
        private ThreadHoldingCache CheckThreadHolding(Boolean createNotExist)
        {
            Thread thd = Thread.CurrentThread;
            ThreadHoldingCache cache;
            lock (this.queue)
            {
                if (this.runningThread != thd)
                {
                    throw new ArgumentException("当前不是STA线程，无法添加线程变量。");
                }
                if (!this.dicThreadHoldings.TryGetValue(thd, out cache) && createNotExist)
                {
                    this.dicThreadHoldings[thd] = cache = new ThreadHoldingCache();
                }
            }
            return cache;
        }

        public void AddThreadHolding(Object obj)
        {
            this.CheckThreadHolding(true).Add(obj);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the same key was already added on this
        /// thread.
        /// </summary>
        public void AddThreadHolding(String key, Object obj)
        {
            this.CheckThreadHolding(true).Add(key, obj);
        }

        /// <summary>
        /// Returns null when nothing was registered or the key is unknown, without creating a
        /// cache.
        /// </summary>
        public Object GetThreadHolding(String key)
        {
            var cache = this.CheckThreadHolding(false);
            if (cache == null)
            {
                return null;
            }
            return cache.GetValue(key);
        }

        /// <summary>
        /// Runs as the worker exits. Clearing runningThread lets the next Invoke start a new
        /// worker, and disposal happens outside the lock so slow Dispose calls do not block
        /// callers.
        /// </summary>
        private void FreeThreadHolding(Thread t)
        {
            ThreadHoldingCache cache;
            lock (this.queue)
            {
                if (this.runningThread == t)
                {
                    this.runningThread = null;
                }
                if (this.dicThreadHoldings.TryGetValue(t, out cache))
                {
                    this.dicThreadHoldings.Remove(t);
                }
            }
            if (cache != null)
            {
                cache.Dispose();
            }
        }

        /// <summary>
        /// Both callers hold the queue lock. Returns true if a worker already existed and false
        /// after starting a new one; if starting fails, the field is reset so a later call can try
        /// again, and the exception propagates.
        /// </summary>
        private Boolean CheckThreadExist()
        {
            if (this.runningThread == null)
            {
                this.runningThread = new Thread(this.OnExecute);
                try
                {
                    this.runningThread.SetApartmentState(ApartmentState.STA);
                    this.runningThread.IsBackground = true;
                    this.runningThread.Start();
                }
                catch
                {
                    this.runningThread = null;
                    throw;
                }
                return false;
            }
            return true;
        }

        private Timer checkTimer;
        /// <summary>
        /// Created once, when the first worker starts, and then fires every 15 seconds for the life
        /// of this object.
        /// </summary>
        private void CheckTimer()
        {
            if (this.checkTimer == null)
            {
                checkTimer = new Timer(this.OnCheckActionExpired, null, 15000, 15000);
            }
        }

        /// <summary>
        /// After an abort, CheckThreadExist starts a replacement worker if work is still queued;
        /// exceptions are logged so they do not escape the timer callback.
        /// </summary>
        private void OnCheckActionExpired(Object state)
        {
            try
            {
                if (CheckExpired())
                {
                    lock (this.queue)
                    {
                        if (this.queue.Count > 0 && CheckThreadExist())
                        {
                            Monitor.PulseAll(this.queue);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("【STA线程】STA超时检查的定时器，出现未处理的异常", ex);
            }
        }

        /// <summary>
        /// Reads runningWork once without the lock; an item counts as expired after more than 60
        /// seconds in the started state.
        /// </summary>
        private Boolean CheckExpired()
        {
            var work = this.runningWork;
            if (work != null && work.IsExpired)
            {
                Thread thd;
                lock (this.queue)
                {
                    // The task may have ended meanwhile; then the thread is not stuck.
                    if (this.runningWork != work)
                    {
                        return false;
                    }
                    // Detaching the thread before aborting it stops it from taking more work and
                    // lets a replacement start right away.
                    thd = this.runningThread;
                    this.runningThread = null;
                }
                if (thd != null)
                {
                    LoggerFactory.GetLogger().ErrorAsync(String.Format("【STA线程：{0}】STA线程的任务执行超时，为了安全，中止STA线程。", thd.ManagedThreadId));
                    if (thd.ThreadState == ThreadState.Running)
                    {
                        thd.Interrupt();
                    }
                    // The abort arrives in OnExecute as ThreadAbortException, where the worker
                    // fails the item with a TimeoutException and leaves its loop.
                    thd.Abort();
                }
                return true;
            }
            return false;
        }

        private void OnExecute()
        {
            Thread thd = Thread.CurrentThread;
            ActionWork pendingWork = null;
            try
            {
                LoggerFactory.GetLogger().InfoAsync(String.Format("【STA线程：{0}】线程开始执行", thd.ManagedThreadId));
                while (true)
                {
                    ActionWork work;
                    lock (this.queue)
                    {
                        // A detached thread stops taking items even if the queue is not empty, so
                        // the remaining work passes to the replacement.
                        if (this.queue.Count > 0 && this.runningThread == thd)
                        {
                            work = pendingWork = this.queue.Dequeue();
                        }
                        else
                        {
                            work = null;
                        }
                    }

                    if (work == null)
                    {
                        lock (this.queue)
                        {
                            if (this.queue.Count == 0)
                            {
                                // 10 分钟没有人进入，判定线程空闲超时，停止线程。
                                if (!Monitor.Wait(this.queue, CT_IdleTicks))
                                {
                                    // Only a timeout with an empty queue detaches the thread; if
                                    // work arrived or another worker took over, nothing changes.
                                    if (this.queue.Count == 0 && thd == this.runningThread)
                                    {
                                        this.runningThread = null;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        var threadAborted = false; // 用于描述这个线程，是否被中止了
                        this.runningWork = work;
                        try
                        {
                            try
                            {
                                // StartExecute marks the item started so the timer can measure its
                                // run time; EndExecute releases the waiting caller.
                                this.runningWork.StartExecute();
                                this.runningWork.Execute();
                                this.runningWork.EndExecute(null);
                            }
                            catch (ThreadAbortException ex)
                            {
                                // 线程中止异常，想办法恢复它，以便后续进行资源释放执行
                                Thread.ResetAbort();
                                // The waiting caller gets this TimeoutException wrapped by Wait,
                                // and the loop is left so this thread can release its holdings and
                                // exit.
                                this.runningWork.EndExecute(new TimeoutException("任务超时", ex));
                                LoggerFactory.GetLogger().ErrorAsync("STA线程被中止。", ex);
                                threadAborted = true;
                            }
                            catch (Exception ex)
                            {
                                // An ordinary exception fails only this item; the worker keeps
                                // serving the queue.
                                this.runningWork.EndExecute(ex);
                                LoggerFactory.GetLogger().ErrorAsync("STA线程任务执行异常。", ex);
                            }
                        }
                        finally
                        {
                            this.runningWork = null;
                        }

                        if (threadAborted)
                        {
                            break;
                        }
                    }

                    // Leaves when the idle timeout or the timer has detached this thread.
                    if (this.runningThread != thd)
                    {
                        break;
                    }
                }
            }
            catch(Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(String.Format("【STA线程：{0}】出现处理异常", thd.ManagedThreadId), ex);
                // An unexpected error outside the item handling fails the last dequeued item;
                // EndExecute ignores the call if that item had already ended, so no caller is left
                // waiting.
                if (pendingWork != null)
                {
                    pendingWork.EndExecute(ex);
                }
            }
            finally
            {
                LoggerFactory.GetLogger().InfoAsync(String.Format("【STA线程：{0}】线程执行结束", thd.ManagedThreadId));
                // Holdings are disposed here, on the worker thread itself.
                this.FreeThreadHolding(thd);
            }
        }
        #endregion

        #region Work

        /// <summary>
        /// Carries one action and its status from 0 (queued) through 1 (running) to 2 (succeeded)
        /// or 3 (failed); the first end status set is final.
        /// </summary>
        private class ActionWork
        {
            private Object waitObject = new Object();
            private volatile Int32 status;
            private Action action;
            private DateTime startTime;

            private Exception lastError;

            public ActionWork(Action action)
            {
                this.action = action;
            }

            public void Execute()
            {
                this.action();
            }

            public Boolean IsExpired
            {
                get
                {
                    var t = this.status;
                    if (t == StartAtStatus)
                    {
                        // Counts from StartExecute; items not yet started or already finished
                        // never expire.
                        return (DateTime.Now - this.startTime).TotalSeconds > 60;
                    }
                    return false;
                }
            }

            public void Wait()
            {
                lock (this.waitObject)
                {
                    // The status check and the wait share waitObject with EndExecute, so an end
                    // signalled before Wait begins is not missed.
                    if (this.status < EndSuccessStatus)
                    {
                        Monitor.Wait(this.waitObject);
                    }
                }

                if (this.status == EndErrorStatus)
                {
                    throw new Exception("执行STA线程任务时，出现未知异常。", this.lastError);
                }
            }

            public void StartExecute()
            {
                lock (this.waitObject)
                {
                    this.status = StartAtStatus;
                }
                this.startTime = DateTime.Now;
            }

            public void EndExecute(Exception error)
            {
                lock (this.waitObject)
                {
                    // Later calls are ignored, for example when the outer handler in OnExecute
                    // reports an item that already ended.
                    if (this.status >= EndSuccessStatus)
                    {
                        return;
                    }
                    this.status = error == null ? EndSuccessStatus : EndErrorStatus;
                    this.lastError = error;
                    Monitor.PulseAll(this.waitObject);
                }
            }

            #region const variables

            private const Int32 notBeginStatus = 0;
            private const Int32 StartAtStatus = 1;
            private const Int32 EndSuccessStatus = 2;
            private const Int32 EndErrorStatus = 3;

            #endregion
        }
        #endregion

        #region Thread holding

        /// <summary>
        /// Holds objects registered on one worker thread; both stores are created lazily on first
        /// use.
        /// </summary>
        private class ThreadHoldingCache : IDisposable
        {
            private List<Object> list;

            public void Add(Object item)
            {
                if (this.list == null)
                {
                    this.list = new List<object>();
                }
                this.list.Add(item);
            }

            private Dictionary<String, Object> dic;
            public void Add(String key, Object value)
            {
                if (dic == null)
                {
                    this.dic = new Dictionary<string, object>();
                }
                this.dic.Add(key, value);
            }

            public Object GetValue(String key)
            {
                Object value;
                if (this.dic != null && this.dic.TryGetValue(key, out value))
                {
                    return value;
                }
                return null;
            }

            /// <summary>
            /// Skips objects that are not IDisposable, and logs a Dispose failure so the remaining
            /// objects are still freed.
            /// </summary>
            private void Free(Object obj)
            {
                var freeObj = obj as IDisposable;
                if (freeObj != null)
                {
                    try
                    {
                        freeObj.Dispose();
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().ErrorAsync("【STA线程】释放线程变量报错", ex);
                    }
                }
            }

            public void Dispose()
            {
                if (this.list != null)
                {
                    foreach (var item in list)
                    {
                        this.Free(item);
                    }
                }
                if (this.dic != null)
                {
                    foreach (var item in this.dic)
                    {
                        this.Free(item.Value);
                    }
                }
            }
        }
        #endregion
    }
}
