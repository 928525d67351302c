/*
 * Runs caller-supplied actions on a small pool of background STA threads, running work for one
 * printer name at a time while different printers can run in parallel. Run queues an ActionWork
 * under a shared, reference-counted QueueKey, starts a new worker if none is idle and fewer than
 * eight exist, and pulses waiting workers. It then blocks the caller until the work signals
 * completion. Each worker loops: it pops the first queued work whose key is not running, executes
 * it and releases the key, and when nothing is runnable it waits up to ten seconds and exits if
 * still idle. One static lock guards the shared lists and keys, a thread-static field ties each
 * thread to its worker so nested Run calls execute inline, and a timer that
 * CheckWorkerTimerStarted creates or disposes aborts work running longer than fifteen minutes.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Threading;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    /// <summary>
    /// STA线程管理类。
    /// 用于请求STA线程环境下执行操作，代替了硬编码的单例STA线程执行器。
    /// </summary>
    internal class STAThreadManager
    {
        /// <summary>
        /// STA线程工作者。
        /// </summary>
        class STAThreadWorker : IThreadWorker
        {
            /// <summary>
            /// 获取当前是否空闲，没有正在执行工作任务。
            /// </summary>
            public bool IsIdle => runningWork == null;

            /// <summary>
            /// 正在运行的工作。
            /// </summary>
            public ActionWork RunningWork => runningWork;

            /// <summary>
            /// 正在运行的工作的队列键。
            /// </summary>
            public string RunningQueueKey => runningWork?.Key.PrinterName;

            /// <summary>
            /// 存储线程持有的对象集合。
            /// </summary>
            private Dictionary<string, IDisposable> threadHolding = new Dictionary<string, IDisposable>(StringComparer.OrdinalIgnoreCase);

            /// <summary>
            /// 运行中的线程。
            /// </summary>
            private volatile Thread runningThread;

            /// <summary>
            /// 运行中的工作。
            /// </summary>
            private volatile ActionWork runningWork;

            /// <summary>
            /// 空闲计数。
            /// 启动计数+正常任务执行完计数。
            /// </summary>
            private volatile int freeCounter;

            /// <summary>
            /// 运行中的工作开始时间
            /// </summary>
            private volatile int startRuningTicks;

            /// <summary>
            /// 启动工作任务。
            /// </summary>
            public void Start()
            {
                // The field is read into a local for a quick early check, but the CompareExchange
                // below is what settles two concurrent Start calls: only one of them can swap null
                // for its new thread.
                Thread runningThread = this.runningThread;
                if (runningThread != null) throw new Exception("STA线程已经启动，无法重复启动。");
                runningThread = new Thread(OnExecute);
                // The apartment state has to be set before the thread starts; Thread rejects
                // changes after that.
                runningThread.SetApartmentState(ApartmentState.STA);
                // Background threads do not keep the process alive when a worker is still waiting
                // for work at shutdown.
                runningThread.IsBackground = true;
                if (Interlocked.CompareExchange(ref this.runningThread, runningThread, null) != null) throw new Exception("STA线程已经启动，无法重复启动。");
                try
                {
                    runningThread.Start();
                }
                catch
                {
                    // Clears the field only if it still holds this thread, so a failed start
                    // leaves the worker startable again; Run also removes it from workerList and
                    // rethrows.
                    Interlocked.CompareExchange(ref this.runningThread, null, runningThread);
                    throw;
                }
            }

            /// <summary>
            /// 检查运行中的工作超时。
            /// </summary>
            /// <param name="timeoutMilliseconds">超时毫秒数。</param>
            public void CheckRunningWorkTimeout(int timeoutMilliseconds)
            {
                // Snapshot, because the worker thread resets this field to 0 after each task; 0
                // means no timing is in progress, which is why NewTicks never returns 0.
                int startRuningTicks = this.startRuningTicks;
                if ((this.runningWork != null) && (startRuningTicks != 0))
                {
                    // The unchecked subtraction stays correct when TickCount wraps from
                    // int.MaxValue to negative, e.g. start 2147483000 and now -2147483000 give
                    // 1296 ms. With the 900000 ms limit, Abort raises ThreadAbortException inside
                    // the worker, where OnExecute catches it.
                    if (unchecked(Environment.TickCount - startRuningTicks) > timeoutMilliseconds) runningThread.Abort();
                }
            }

            /// <summary>
            /// Maps a TickCount of 0 to 1 because 0 is the "not timing" marker checked by
            /// CheckRunningWorkTimeout; the cost is at most 1 ms of error.
            /// </summary>
            private int NewTicks()
            {
                int result = Environment.TickCount;
                if (result == 0) result = 1;
                return result;
            }

            private void OnExecute()
            {
                Thread thisThread = Thread.CurrentThread;
                try
                {
                    // Registers this worker in the thread-static field, so Run on this thread
                    // executes inline and the thread-holding methods accept calls; it throws if
                    // the thread is already registered.
                    STAThreadManager.InitThreadWorker(this);
                    LoggerFactory.GetLogger().InfoAsync($"【STA线程：{thisThread.ManagedThreadId}】线程开始执行");
                    while (true)
                    {
                        // PopWork marks the returned work's key as running under the lock, so no
                        // other worker can take work for the same printer until FreeWork runs.
                        ActionWork work = STAThreadManager.PopWork();
                        if (work != null)
                        {
                            bool isThreadAbortException = false;
                            bool isOk = false;
                            try
                            {
                                LoggerFactory.GetLogger().InfoAsync($"【STA线程：{thisThread.ManagedThreadId}，驱动：{work.Key.PrinterName}】开始执行任务。");
                                // The timeout check acts only when both runningWork and a non-zero
                                // start tick are set, so timing starts only once the work is
                                // assigned.
                                runningWork = work;
                                startRuningTicks = NewTicks();
                                // Status 1 tells Wait the work is in progress; EndExecute below
                                // sets the final status and wakes the caller blocked in Run.
                                runningWork.StartExecute();
                                runningWork.Execute();
                                runningWork.EndExecute(null);
                                isOk = true;
                            }
                            catch (ThreadAbortException e)
                            {
                                // ResetAbort cancels the automatic rethrow at the end of this
                                // catch, so the finally block and the loop exit below run normally
                                // instead of the thread unwinding.
                                Thread.ResetAbort();
                                // The caller blocked in Wait receives an exception wrapping this
                                // TimeoutException.
                                runningWork.EndExecute(new TimeoutException("任务超时", e));
                                LoggerFactory.GetLogger().ErrorAsync($"【STA线程：{thisThread.ManagedThreadId}，驱动：{work.Key.PrinterName}】任务被中止。", e);
                                isThreadAbortException = true;
                            }
                            catch (Exception e)
                            {
                                // Status becomes 3, so the caller's Wait throws with this
                                // exception as the inner error.
                                runningWork.EndExecute(e);
                                LoggerFactory.GetLogger().ErrorAsync($"【STA线程：{thisThread.ManagedThreadId}，驱动：{work.Key.PrinterName}】任务执行异常。", e);
                            }
                            finally
                            {
                                LoggerFactory.GetLogger().InfoAsync($"【STA线程：{thisThread.ManagedThreadId}，驱动：{work.Key.PrinterName}】结束执行任务，执行时间：{Environment.TickCount - startRuningTicks}ms，执行结果：{(isOk ? "成功" : "失败")}。");
                                // Cleared before FreeWork so the timer cannot abort this thread
                                // while it moves on to the next work.
                                startRuningTicks = 0;
                                runningWork = null;
                                // Releases the printer's key so queued work for the same printer
                                // can be popped, and drops one reference.
                                STAThreadManager.FreeWork(work);
                            }
                            // After an abort the thread stops taking work; the finally below
                            // unregisters it, so a later Run can start a replacement.
                            if (isThreadAbortException) break;
                        }
                        else
                        {
                            // CheckWaitContinue waits on the shared lock for up to 10 s; when it
                            // returns false it has already removed this worker from workerList.
                            if (!STAThreadManager.CheckWaitContinue(this))
                            {
                                Interlocked.Increment(ref freeCounter);
                                break;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    LoggerFactory.GetLogger().ErrorAsync($"【STA线程：{thisThread.ManagedThreadId}】出现处理异常", e);
                }
                finally
                {
                    // Objects stored through SetThreadHolding are disposed on their owning thread
                    // however the loop ended, before the thread-static registration is cleared.
                    FreeThreadHolding();
                    // Clears the thread-static field and removes the worker from workerList if it
                    // is still there; after an idle exit it was already removed, so the timer
                    // check runs once.
                    STAThreadManager.FreeThreadWorker(this);
                    LoggerFactory.GetLogger().InfoAsync($"【STA线程：{thisThread.ManagedThreadId}】线程执行结束");
                }
            }

            /// <summary>
            /// 释放线程持有的对象。
            /// </summary>
            private void FreeThreadHolding()
            {
                // Each Dispose gets its own try, so one failure is logged without skipping the
                // remaining objects.
                foreach (IDisposable disposable in threadHolding.Values)
                {
                    try
                    {
                        disposable.Dispose();
                    }
                    catch (Exception e)
                    {
                        LoggerFactory.GetLogger().ErrorAsync("【STA线程】释放线程持有对象异常。", e);
                    }
                }
                threadHolding.Clear();
            }

            #region 线程持有相关方法

            /// <summary>
            /// 获取线程持有的对象。
            /// </summary>
            /// <param name="key">线程持有对象的键。</param>
            /// <returns>返回线程持有的对象，如果不存在则返回空引用。</returns>
            /// <exception cref="InvalidOperationException">当前线程不是STA线程。</exception>
            public IDisposable GetThreadHolding(string key)
            {
                // The dictionary has no locking; this check limits access to the worker's own
                // thread.
                if (STAThreadManager.currentThreadWorker != this)
                    throw new InvalidOperationException("当前线程不是STA线程，无法获取线程持有对象。");

                // Keys compare case-insensitively, per the dictionary's comparer.
                if (threadHolding.TryGetValue(key, out var result))
                    return result;
                else
                    return null;
            }

            /// <summary>
            /// 获取线程持有的对象。
            /// </summary>
            /// <param name="key">线程持有对象的键。</param>
            /// <returns>返回线程持有的对象，如果不存在则返回空引用。</returns>
            /// <exception cref="InvalidOperationException">当前线程不是STA线程。</exception>
            public T GetThreadHolding<T>(string key) where T : IDisposable => (T)GetThreadHolding(key);

            /// <summary>
            /// 设置线程持有的对象。
            /// </summary>
            /// <param name="key">线程持有对象的键。</param>
            /// <param name="value">线程持有的对象，值为空引用时表示移除。</param>
            /// <exception cref="InvalidOperationException">当前线程不是STA线程。</exception>
            public void SetThreadHolding(string key, IDisposable value)
            {
                if (STAThreadManager.currentThreadWorker != this)
                    throw new InvalidOperationException("当前线程不是STA线程，无法设置线程持有对象。");

                // Removing or replacing an entry does not dispose the previous object; only
                // FreeThreadHolding disposes what is stored.
                if (value == null)
                    threadHolding.Remove(key);
                else
                    threadHolding[key] = value;
            }

            #endregion
        }

        /// <summary>
        /// 队列键。
        /// </summary>
        class QueueKey
        {
            /// <summary>
            /// 引用计数。
            /// </summary>
            private int refCounter;

            /// <summary>
            /// 打印机名称。
            /// </summary>
            private string printerName;

            /// <summary>
            /// 指示当前是否有正在执行的任务。
            /// </summary>
            private bool isRunning = false;

            /// <summary>
            /// The count starts at 0; Run calls AddRef right after getting the key, under the same
            /// lock.
            /// </summary>
            public QueueKey(string printerName)
            {
                this.printerName = printerName;
            }

            /// <summary>
            /// 打印机名称。
            /// </summary>
            public string PrinterName => printerName;

            /// <summary>
            /// 引用计数。
            /// </summary>
            public int RefCounter => refCounter;

            /// <summary>
            /// 添加1个引用。
            /// 每次进入队列后添加1个引用，引用计数为0时从键列表中删除。
            /// </summary>
            public void AddRef()
            {
                // Not atomic; every shown caller holds syncLock.
                refCounter++;
            }

            /// <summary>
            /// 删除1个引用。
            /// 每次进入队列后添加1个引用，引用计数为0时从键列表中删除。
            /// </summary>
            public int RemoveRef()
            {
                // Returns the new count; when FreeWork sees 0 or less it drops the key, and the
                // next Run for that printer creates a fresh one.
                refCounter--;
                return refCounter;
            }

            /// <summary>
            /// 指示当前是否有正在执行的任务。
            /// </summary>
            public bool IsRunning => isRunning;

            /// <summary>
            /// 设置为正在运行状态。
            /// </summary>
            public void SetRunning() => isRunning = true;

            /// <summary>
            /// 设置为非运行状态。
            /// </summary>
            public void SetIdle() => isRunning = false;
        }

        /// <summary>
        /// 动作工作。
        /// </summary>
        class ActionWork
        {
            /// <summary>
            /// 键。
            /// </summary>
            private QueueKey key;

            /// <summary>
            /// 动作。
            /// </summary>
            private Action action;

            /// <summary>
            /// 开始执行时间。
            /// </summary>
            private DateTime startTime;

            /// <summary>
            /// 最后一次异常。
            /// </summary>
            private Exception lastError;

            /// <summary>
            /// 等待对象。
            /// </summary>
            private object waitObject = new object();

            /// <summary>
            /// 状态。
            /// 0：等待开始。
            /// 1：执行中。
            /// 2：执行成功。
            /// 3：执行失败。
            /// </summary>
            private volatile int status = 0;

            public ActionWork(QueueKey key, Action action)
            {
                this.key = key;
                this.action = action;
            }

            /// <summary>
            /// 获取键。
            /// </summary>
            public QueueKey Key => key;

            /// <summary>
            /// 执行动作。
            /// </summary>
            public void Execute() => action();

            /// <summary>
            /// 超时。
            /// 用于处理工作未准确结束场景，以便清理。
            /// </summary>
            public bool IsExpired => status == 1 && (DateTime.Now - startTime).TotalSeconds > 60;

            /// <summary>
            /// 等待工作结束。
            /// </summary>
            /// <exception cref="Exception"></exception>
            public void Wait()
            {
                // Status is tested under the same lock EndExecute takes, so a work that already
                // finished is seen as status 2 or 3 and no wait starts, and a pulse cannot be
                // missed.
                lock (waitObject)
                {
                    if (status < 2) Monitor.Wait(waitObject);
                }
                // Status 2 returns normally; status 3 throws with the recorded error as inner
                // exception.
                if (status == 3) throw new Exception("执行STA线程任务时，出现未知异常。", lastError);
            }

            /// <summary>
            /// 开始执行。
            /// </summary>
            public void StartExecute()
            {
                lock (waitObject)
                {
                    status = 1;
                }
                // startTime feeds IsExpired, which reports work still at status 1 after 60
                // seconds.
                startTime = DateTime.Now;
            }

            /// <summary>
            /// 结束执行。
            /// </summary>
            /// <param name="error"></param>
            public void EndExecute(Exception error)
            {
                lock (waitObject)
                {
                    // A null error means success (2); any error means failure (3).
                    status = (error == null ? 2 : 3);
                    lastError = error;
                    // PulseAll wakes every thread blocked in Wait on this work.
                    Monitor.PulseAll(waitObject);
                }
            }
        }

        /// <summary>
        /// 最大工作者数量。
        /// </summary>
        private const int CT_MaxWorkerCount = 8;

        /// <summary>
        /// 线程等待超时时间（ms）。
        /// </summary>
        private const int CT_WorkerWaitingTicks = 10000;

        /// <summary>
        /// 线程检查定时间隔时间。
        /// </summary>
        private const int CT_WorkerTimerInterval = 10000;

        /// <summary>
        /// 工作任务执行超时时间。
        /// </summary>
        private const int CT_RunningWorkTimeout = 900000;

        /// <summary>
        /// 同步锁对象。
        /// </summary>
        private static object syncLock = new object();

        /// <summary>
        /// 工作者列表。
        /// </summary>
        private static readonly LinkedList<STAThreadWorker> workerList = new LinkedList<STAThreadWorker>();

        /// <summary>
        /// 动作列表。
        /// </summary>
        private static readonly LinkedList<ActionWork> actionList = new LinkedList<ActionWork>();

        /// <summary>
        /// 队列键集合。
        /// </summary>
        private static readonly Dictionary<string, QueueKey> queueKeys = new Dictionary<string, QueueKey>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 检查线程定时器。
        /// </summary>
        private static Timer checkWorkerTimer;

        /// <summary>
        /// 当前线程的工作者。
        /// </summary>
        [ThreadStatic] private static STAThreadWorker currentThreadWorker = null;

        /// <summary>
        /// 获取队列键。
        /// </summary>
        /// <param name="printerName">打印机名称。</param>
        /// <returns>返回请求键对象。</returns>
        private static QueueKey GetQueueKey(string printerName)
        {
            // Called with syncLock held; the case-insensitive comparer means "PrinterA" and
            // "printera" share one key and so are serialized together.
            if (!queueKeys.TryGetValue(printerName, out QueueKey queueKey))
                queueKeys[printerName] = queueKey = new QueueKey(printerName);
            return queueKey;
        }

        /// <summary>
        /// 弹出一个工作动作。
        /// 如果没有需要执行的工作动作返回空引用。
        /// </summary>
        private static ActionWork PopWork()
        {
            lock (syncLock)
            {
                if (actionList.Count > 0)
                {
                    // Picks the oldest queued work whose printer is not busy; e.g. queue [A1, A2,
                    // B1] with A running yields B1, and A1 stays first for A.
                    foreach (ActionWork item in actionList)
                    {
                        if (!item.Key.IsRunning)
                        {
                            // Returning right after Remove avoids continuing the enumeration of a
                            // list that has just changed.
                            actionList.Remove(item);
                            item.Key.SetRunning();
                            return item;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 释放工作任务。
        /// </summary>
        /// <param name="work">工作任务。</param>
        private static void FreeWork(ActionWork work)
        {
            lock (syncLock)
            {
                // Marks the printer free before the reference drop so its next queued work becomes
                // poppable.
                work.Key.SetIdle();
                if (work.Key.RemoveRef() <= 0)
                {
                    // 引用计数为0，删除该键。
                    queueKeys.Remove(work.Key.PrinterName);
                }
            }
        }

        /// <summary>
        /// 检查是否存在空闲的操作。
        /// </summary>
        private static bool ExistIdleAction()
        {
            // Always called from CheckWaitContinue with syncLock held.
            bool result = false;
            if (actionList.Count > 0)
            {
                foreach (ActionWork item in actionList)
                {
                    if (!item.Key.IsRunning)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 检查等待持续。
        /// 如果当前有空闲的任务，表示应该继续执行。
        /// 如果当前没有空闲的任务，等待10秒后再检查是否有空闲的任务。
        /// 如果还是没有空闲的任务，表示应该退出。
        /// </summary>
        /// <param name="worker">工作者对象。</param>
        /// <returns>返回True表示应该继续执行，返回False表示应该退出。</returns>
        private static bool CheckWaitContinue(STAThreadWorker worker)
        {
            lock (syncLock)
            {
                if (ExistIdleAction()) return true;
                // Monitor.Wait releases syncLock while waiting; true means Run pulsed after
                // queuing, and then the worker goes back to PopWork even if the new work is not
                // runnable. On timeout, one more check catches work that became runnable without a
                // pulse.
                if (Monitor.Wait(syncLock, CT_WorkerWaitingTicks) || ExistIdleAction()) return true;
                // Removing the worker under the same lock Run uses to scan workers means Run never
                // counts a thread that is about to exit; the timer check may then start or dispose
                // the timer.
                if (workerList.Remove(worker)) CheckWorkerTimerStarted(); // 表示此线程已经退出循环工作。
                return false;
            }
        }

        /// <summary>
        /// 初始化当前线程的工作者。
        /// </summary>
        /// <param name="worker">工作者。</param>
        private static void InitThreadWorker(STAThreadWorker worker)
        {
            // Guards against a thread being bound to two workers.
            if (currentThreadWorker != null) throw new Exception("STA线程已经初始化，无法重复初始化。");
            currentThreadWorker = worker;
        }

        /// <summary>
        /// 释放当前线程的工作者。
        /// </summary>
        /// <param name="worker">工作者。</param>
        private static void FreeThreadWorker(STAThreadWorker worker)
        {
            // Thread-static, so this clears only the calling worker thread's registration.
            if (currentThreadWorker == worker) currentThreadWorker = null;
            lock (syncLock)
            {
                if (workerList.Remove(worker)) CheckWorkerTimerStarted(); // 表示此线程已经退出循环工作。
            }
        }

        /// <summary>
        /// 检查线程状态定时器。
        /// 检查正在执行的任务是否超时或中断异常终止。
        /// </summary>
        /// <param name="state"></param>
        private static void OnCheckWorkerState(object state)
        {
            // Holds syncLock so workers cannot be added or removed while the list is enumerated.
            lock (syncLock)
            {
                foreach (STAThreadWorker worker in workerList)
                {
                    worker.CheckRunningWorkTimeout(CT_RunningWorkTimeout);
                }
            }
        }

        /// <summary>
        /// 检查定时器是否应该启动。
        /// </summary>
        private static void CheckWorkerTimerStarted()
        {
            // With workers present, a timer is created if none exists, firing every 10 s after a
            // 10 s delay; with none left, the existing timer is disposed.
            if (workerList.Count > 0)
            {
                if (checkWorkerTimer == null)
                    checkWorkerTimer = new Timer(OnCheckWorkerState, null, CT_WorkerTimerInterval, CT_WorkerTimerInterval);
            }
            else if (checkWorkerTimer != null)
            {
                // The field is cleared before Dispose, so it is null even if Dispose throws.
                Timer timer = checkWorkerTimer;
                checkWorkerTimer = null;
                try
                {
                    timer.Dispose();
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("【STA线程】检查线程退出异常。", ex);
                }
            }
        }

        /// <summary>
        /// 执行请求。
        /// 该STA线程管理类是类级同步，多个线程同时调用Run时会自动管理任务队列和线程调度。
        /// </summary>
        /// <remarks>
        /// 不用线程池或多线程而采用STA线程是因为PDF打印需要消息循环，多线程的情况下无法满足这里的需要。
        /// 不用TPL异步机制更直观不需要学习额外的特殊循环控制知识。
        /// </remarks>
        public static void Run(string printerName, Action action)
        {
            // Non-null only on a worker thread, set by InitThreadWorker.
            STAThreadWorker worker = currentThreadWorker;
            if (worker != null) // 已经是STA线程环境内部执行的请求，直接调用不需要排入表列。
            {
                // Nested calls must target the running printer, compared case-insensitively.
                // Queuing from here would deadlock: that printer's key stays running until this
                // thread finishes, so no worker could pop the new work while this thread waits for
                // it.
                if (!string.Equals(worker.RunningQueueKey, printerName, StringComparison.OrdinalIgnoreCase))
                    throw new Exception($"STA线程正在执行驱动{worker.RunningQueueKey}的任务，无法执行驱动{printerName}的任务。");
                action();
            }
            else
            {
                ActionWork work;
                lock (syncLock)
                {
                    // Key lookup, enqueue and AddRef share one lock, so FreeWork cannot remove the
                    // key in between.
                    work = new ActionWork(GetQueueKey(printerName), action);

                    // 将任务进入表列。
                    actionList.AddLast(work);
                    work.Key.AddRef();

                    try
                    {
                        // 配置一个空闲线程。
                        bool isIdleWorker = false;
                        // A worker counts as idle whenever it has no running work, including one
                        // that is between tasks or waiting in CheckWaitContinue.
                        foreach (STAThreadWorker item in workerList)
                        {
                            if (item.IsIdle)
                            {
                                isIdleWorker = true;
                                break;
                            }
                        }

                        // Once eight workers exist, the new work stays queued until a worker pops
                        // it.
                        if (!isIdleWorker && workerList.Count < CT_MaxWorkerCount)
                        {
                            STAThreadWorker stWorker = new STAThreadWorker();
                            workerList.AddLast(stWorker);
                            try
                            {
                                stWorker.Start();
                            }
                            catch
                            {
                                // Undoes the list add before rethrowing, so the outer catch can
                                // also remove the queued work.
                                workerList.Remove(stWorker);
                                throw;
                            }
                        }

                        // 唤醒等待中的线程。
                        Monitor.PulseAll(syncLock);
                    }
                    catch
                    {
                        // Takes the work back out of the queue so no worker runs it, and the
                        // caller gets the exception instead of waiting.
                        actionList.Remove(work);
                        work.Key.RemoveRef();
                        throw;
                    }
                }

                // 等待工作结束。
                work.Wait();
            }
        }

        /// <summary>
        /// 指示当前线程是否为STA线程环境。
        /// </summary>
        public static bool IsSTAThread() => currentThreadWorker != null;

        /// <summary>
        /// 当前线程的工作者。
        /// </summary>
        public static IThreadWorker CurrentThreadWorker => currentThreadWorker;
    }
}
