/*
 * Runs ThreadWork items on the .NET thread pool, either at once, at a scheduled future time, or on
 * a repeating timer. Scheduled works sit in a time-sorted array window guarded by schLock, and a
 * single one-shot Timer is re-armed for the earliest entry to move due works into the pool. Before
 * queuing, QueueWorker checks the work's group. When a named group is already running its maximum,
 * the worker waits in that group's queue, and the thread that finishes a member runs it in the
 * ThreadExecute loop. ProcessThreadWork wraps each run with the before and after hooks and the
 * thread-static current work.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace PeltaLin.Comm.Threading
{
    public static class ThreadWorkPool
    {
        /// <summary>
        /// Multicast hooks, invoked around every work in ProcessThreadWork.
        /// </summary>
        private static BeforeThreadExecute beforeThread;
        private static AfterThreadExecute afterThread;


        /// <summary>
        /// 线程工作排期表（针对将来执行的工作）
        /// </summary>
        private static ScheduleWork[] schedules;

        /// <summary>
        /// schStart and schEnd bound the live, sorted part of schedules, both ends inclusive. An
        /// empty table is schStart &gt; schEnd, reset to 0 and -1. Slots before schStart are freed
        /// as due works leave the head, and AddScheduleWork reuses them.
        /// </summary>
        private static int schStart = 0;

        private static int schEnd = -1;

        /// <summary>
        /// Guards schedules, schStart, schEnd and schTimer. Every method that reads or changes them
        /// holds this lock.
        /// </summary>
        private static object schLock = new object();

        /// <summary>
        /// 二分搜寻排期的位置
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private static int FindScheduleWork(DateTime time)
        {
            // Binary search over the live window. It returns the index of an entry with exactly
            // this time, or, when there is none, the bitwise complement of the insertion point.
            // Example: with times 10, 20 and 30 at indexes 0 to 2, a search for 25 ends with st =
            // 2 and returns ~2 = -3. Among equal times, any one of them may be hit.
            int st = schStart, ed = schEnd;
            while (st <= ed)
            {
                int mid = (st + ed) >> 1;
                DateTime t = schedules[mid].ExecuteTime;
                if (t == time)
                    return mid;
                if (t < time)
                    st = mid + 1;
                else
                    ed = mid - 1;
            }
            return ~st;
        }

        /// <summary>
        /// 检查排期表上的工作，执行时间已到的工作，从表上拿下放到队列，等待执行
        /// </summary>
        private static void CheckScheduleWorks(DateTime now, bool checkTimer)
        {
            // The table is sorted by time, so popping from the head stops at the first work that
            // is not yet due. Each popped slot is nulled to drop the reference.
            while (schStart <= schEnd)
            {
                ScheduleWork w = schedules[schStart];
                if (w.ExecuteTime > now)
                    break;

                DoQueueScheduleWork(w);
                schedules[schStart++] = null;
            }
            // Once the table is empty, the window is reset to the start of the array and the timer
            // is stopped rather than disposed.
            if (schStart > schEnd)
            {
                schStart = 0;
                schEnd = -1;
                if (schTimer != null)
                    schTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            else if (checkTimer)
            {
                ScheduleWork w = schedules[schStart];
                if (checkScheduleCallback == null)
                    checkScheduleCallback = TimerCheckScheduleWorks;
                // The timer delay is clamped between 1 second and 1 day. A work due in 300 ms
                // waits 1000 ms, and one due in 3 days waits 86,400,000 ms, after which the check
                // simply re-arms.
                long name = (long)(w.ExecuteTime - now).TotalMilliseconds;
                if (name < 1000)
                    name = 1000;
                else if (name > 1000 * 60 * 60 * 24)
                    name = 1000 * 60 * 60 * 24;  //最晚一天后再执行一次检查

                // The timer is one-shot, with an Infinite period. Each check re-arms it, so at
                // most one tick is pending.
                if (schTimer == null)
                    schTimer = new Timer(checkScheduleCallback, null, name, Timeout.Infinite);
                else
                    schTimer.Change(name, Timeout.Infinite);
            }
        }

        private static Timer schTimer;
        private static TimerCallback checkScheduleCallback;

        /// <summary>
        /// 检查是否有已到期的工作
        /// </summary>
        /// <param name="state"></param>
        private static void TimerCheckScheduleWorks(object state)
        {
            // The time is taken before the lock is acquired. Works that fall due while waiting for
            // the lock are left for the next check.
            DateTime now = DateTime.Now;

            // Waits for the lock, so a tick is never skipped and the timer is always re-armed.
            if (Monitor.TryEnter(schLock, Timeout.Infinite))
            {
                try
                {
                    CheckScheduleWorks(now, true);
                }
                finally
                {
                    Monitor.Exit(schLock);
                }
            }
        }

        /// <summary>
        /// 添加将来执行工作
        /// </summary>
        /// <param name="work"></param>
        private static void AddScheduleWork(ScheduleWork work)
        {
            lock (schLock)
            {
                // Finished or cancelled works are ignored, which also keeps a cancelled repeating
                // work from being put back.
                if (work.Status >= ScheduleWork.Status_Finished)
                    return;

                DateTime now = DateTime.Now;
                TimeSpan delay = work.ExecuteTime - now;
                // A time already passed bypasses the table and goes straight to the pool. A delay
                // of ten years or more is dropped without queuing and without changing the status.
                if (delay < TimeSpan.Zero)
                {
                    DoQueueScheduleWork(work);
                    return;
                }
                if (delay >= new TimeSpan(3650, 0, 0, 0))  //超过十年作废
                    return;

                bool checkTime;
                if (schStart > schEnd)
                {
                    // The array is created lazily with 128 slots, and it grows by 128 whenever the
                    // live window fills it.
                    if (schedules == null)
                        schedules = new ScheduleWork[128];
                    schedules[0] = work;
                    schStart = schEnd = 0;
                    checkTime = true;
                }
                else
                {
                    // A negative result is the complemented insertion point. A work whose time
                    // equals an existing entry's is placed at the found index, ahead of that
                    // matched entry.
                    int newIndex = FindScheduleWork(work.ExecuteTime);
                    if (newIndex < 0)
                        newIndex = ~newIndex;
                    // If the new work becomes the head, the timer has to be re-armed for an
                    // earlier time.
                    checkTime = (newIndex == schStart);
                    int count = schEnd - schStart + 1;
                    // count equals the array length only when the window spans the whole array, so
                    // after the resize there is always a free slot. There are three ways to
                    // insert: append at the tail, shift the earlier part left into a free head
                    // slot, or shift the later part right.
                    if (count == schedules.Length)
                        Array.Resize(ref schedules, schedules.Length + 128);
                    if (newIndex > schEnd)
                    {
                        //插入位置在表尾后（这个if不是必须的）
                        if (newIndex >= schedules.Length)
                        {
                            // Appending past the end of the array first slides the window down to
                            // index 0, using the slots freed at the head.
                            Array.Copy(schedules, schStart, schedules, 0, count);
                            schEnd -= schStart;
                            newIndex -= schStart;
                            schStart = 0;
                        }
                        schEnd++;
                    }
                    else if (schStart > 0)
                    {
                        //表头前有空间，所以需要往表头移动部分元素
                        if (newIndex >= schStart)
                        {
                            // Example: with the window at 2..5 and newIndex 4, entries 2 and 3
                            // move to 1 and 2, the window becomes 1..5, and the work lands at
                            // index 3.
                            int len = newIndex - schStart;
                            if (len > 0)
                                Array.Copy(schedules, schStart, schedules, schStart - 1, len);
                            newIndex--;
                        }
                        schStart--;
                    }
                    else
                    {
                        //往后面插入
                        Array.Copy(schedules, newIndex, schedules, newIndex + 1, schEnd - newIndex + 1);
                        schEnd++;
                    }

                    schedules[newIndex] = work;
                }

                // Scheduling status is set before the check. The check then hands any due works to
                // the pool and, when checkTime is set, re-arms the timer for the new head.
                work.Status = ScheduleWork.Status_Scheduling;
                CheckScheduleWorks(now, checkTime);
            }
        }

        /// <summary>
        /// 取消将来执行的工作
        /// </summary>
        /// <param name="work"></param>
        internal static void RemoveScheduleWork(ScheduleWork work)
        {
            lock (schLock)
            {
                if (work.Status >= ScheduleWork.Status_Finished)
                    return;
                // Marked cancelled before the search, so a work that is running or not in the
                // table is still kept from repeating, because ThreadExecute checks the status
                // before calling DoAgain.
                work.Status = ScheduleWork.Status_Cancelled;

                int pos;
                int delta = schEnd - schStart;
                if (delta < 0) //表为空
                {
                    pos = -1;
                }
                else
                {
                    // A window of up to 129 entries is scanned linearly. Larger windows use binary
                    // search, which may land on another work with the same time.
                    if (delta <= 128)  //元素少于128直接线性查找
                    {
                        pos = -1;
                    }
                    else
                    {
                        pos = FindScheduleWork(work.ExecuteTime);
                        //因为二分搜索可能找到另一个相同执行时间的元素
                        if (pos >= 0 && schedules[pos] != work)
                        {
                            int b = -1;
                            // Scans outward from the hit in both directions and stops at the first
                            // neighbour with a different time. Since the table is sorted, works
                            // with equal times are contiguous.
                            for (int i = pos - 1; i >= schStart; i--)
                            {
                                ScheduleWork w2 = schedules[i];
                                if (w2 == work)
                                {
                                    b = i;
                                    break;
                                }
                                if (w2.ExecuteTime != work.ExecuteTime)
                                    break;
                            }
                            if (b < 0)
                            {
                                for (int i = pos + 1; i <= schEnd; i++)
                                {
                                    ScheduleWork w2 = schedules[i];
                                    if (w2 == work)
                                    {
                                        b = i;
                                        break;
                                    }
                                    if (w2.ExecuteTime != work.ExecuteTime)
                                        break;
                                }
                            }
                            if (b >= 0)
                                pos = b;
                            else
                                pos = -1;
                        }
                    }

                    // Linear scan, used directly for small tables and as the fallback when the
                    // neighbour scan finds nothing.
                    if (pos < 0)
                    {
                        for (int i = schStart; i <= schEnd; i++)
                        {
                            ScheduleWork mw = schedules[i];
                            if (work == mw)
                            {
                                pos = i;
                                break;
                            }
                        }
                    }

                    if (pos >= 0) //找到
                    {
                        //往前移动
                        if (pos < schEnd)
                            Array.Copy(schedules, pos + 1, schedules, pos, schEnd - pos);
                        // The tail shifts left over the removed slot, and the freed last slot is
                        // nulled. Removing the head makes the next work the head, so the timer is
                        // re-armed.
                        schedules[schEnd] = null;
                        schEnd--;

                        //检查过去的排队
                        CheckScheduleWorks(DateTime.Now, true);
                    }
                }
            }
        }

        /// <summary>
        /// 将排期工作转入线程队列
        /// </summary>
        /// <param name="work"></param>
        private static void DoQueueScheduleWork(ScheduleWork work)
        {
            // Running is set before queuing, so a concurrent RemoveScheduleWork sees the work as
            // not finished and can still cancel its repeats.
            work.Status = ScheduleWork.Status_Running;
            QueueWorker(work);
        }

        public static void AddBeforeThread(BeforeThreadExecute value)
        {
            beforeThread += value;
        }

        public static void RemoveBeforeThread(BeforeThreadExecute value)
        {
            beforeThread -= value;
        }

        public static void AddAfterThread(AfterThreadExecute value)
        {
            afterThread += value;
        }

        public static void RemoveAfterThread(AfterThreadExecute value)
        {
            afterThread -= value;
        }

        #region 线程组
        /// <summary>
        /// Limits how many works of one named group run at once. Every member locks on the
        /// instance, and a worker that cannot start waits in FIFO order.
        /// </summary>
        private class ThreadGroupInfo
        {
            private string name;
            private LinkedList<IThreadWorker> runningWorks;
            private Queue<IThreadWorker> waitingWorks;
            private int maxRunningCount;

            public ThreadGroupInfo(string name, int maxRunningCount)
            {
                this.name = name;
                this.maxRunningCount = maxRunningCount;
            }

            public bool AddRunning(IThreadWorker worker)
            {
                bool ok;
                lock (this)
                {
                    if (this.runningWorks == null)
                        this.runningWorks = new LinkedList<IThreadWorker>();
                    if (this.runningWorks.Count < this.maxRunningCount)
                    {
                        this.runningWorks.AddLast(worker);
                        ok = true;
                    }
                    else
                    {
                        if (this.waitingWorks == null)
                            this.waitingWorks = new Queue<IThreadWorker>();
                        this.waitingWorks.Enqueue(worker);
                        ok = false;
                    }
                    // GroupName is set whether the worker runs or waits, and this tells
                    // ThreadExecute to hand the worker back to this group when it finishes.
                    worker.GroupName = this.name;
                }
                return ok;
            }

            public IThreadWorker RemoveRunning(IThreadWorker finishedWorker)
            {
                IThreadWorker newWorker = null;
                lock (this)
                {
                    // The finished worker's name is cleared only if it was in the running list.
                    // The next waiting worker, if any, is moved into the running list and
                    // returned, so the calling thread runs it.
                    if (this.runningWorks != null && this.runningWorks.Remove(finishedWorker))
                        finishedWorker.GroupName = null;
                    if (this.waitingWorks != null && this.waitingWorks.Count > 0)
                    {
                        newWorker = this.waitingWorks.Dequeue();
                        if (newWorker != null)
                            this.runningWorks.AddLast(newWorker);
                    }
                }
                return newWorker;
            }
        }

        /// <summary>
        /// A group is created on first use with the maximum given at that time and is never
        /// removed. Later maximums given for the same name are ignored.
        /// </summary>
        private static Dictionary<string, ThreadGroupInfo> dicGroups = new Dictionary<string, ThreadGroupInfo>();
        #endregion

        private static WaitCallback threadExecuteCallback;

        private static void QueueWorker(IThreadWorker worker)
        {
            int maxRunningCount;
            string groupName = worker.Work.GetGroupInfo(out maxRunningCount);
            // dirty means the worker goes to the pool now. It is true for ungrouped works or a
            // maximum of zero or less; otherwise the group decides.
            bool dirty = string.IsNullOrEmpty(groupName) || maxRunningCount <= 0;
            if (!dirty)
            {
                ThreadGroupInfo group;
                lock (dicGroups)
                {
                    if (!dicGroups.TryGetValue(groupName, out group))
                        dicGroups[groupName] = group = new ThreadGroupInfo(groupName, maxRunningCount);
                }
                dirty = group.AddRunning(worker);
            }
            if (dirty)
            {
                // The delegate is created lazily, and CompareExchange keeps only the first one
                // when threads race.
                if (threadExecuteCallback == null)
                    Interlocked.CompareExchange(ref threadExecuteCallback, ThreadExecute, null);
                ThreadPool.QueueUserWorkItem(threadExecuteCallback, worker);
            }
        }


        private static void ThreadExecute(object state)
        {
            // state is either a worker queued here or, for timer ticks, the TimerWork itself.
            IThreadWorker worker = state as IThreadWorker;
            do
            {
                ScheduleWork again = null;
                // For a TimerWork, a tick that arrives while the previous one is still running is
                // skipped. A ScheduleWork always runs.
                if (worker.CheckRuning())
                {
                    try
                    {
                        ProcessThreadWork(worker.Work);

                        ScheduleWork work = worker as ScheduleWork;
                        if (work != null && work.Status < ScheduleWork.Status_Finished)
                        {
                            DateTime nextTime;
                            // A scheduled work whose status is still below Finished asks its
                            // ThreadWork whether to repeat. A yes re-queues it at nextTime after
                            // the group bookkeeping below, and a no marks it Finished.
                            if (work.Work.DoAgain(work, out nextTime))
                            {
                                work.ExecuteTime = nextTime;
                                again = work;
                            }
                            else
                                work.Status = ScheduleWork.Status_Finished;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are logged and not rethrown, so the pool thread carries on
                        // and the group slot is still released below.
                        LogUtils.LogError(string.Format("执行线程“{0}”发生未捕捉的异常", worker.Work.GetType().FullName), ex);
                    }
                    finally
                    {
                        worker.FinishRunning();
                    }
                }

                // A grouped worker releases its slot and receives the next waiting member of the
                // group, which this same thread runs on the next pass. The loop ends when no
                // member is waiting or the worker has no group.
                if (!string.IsNullOrEmpty(worker.GroupName))
                {
                    ThreadGroupInfo group;
                    lock (dicGroups)
                        dicGroups.TryGetValue(worker.GroupName, out group);
                    if (group != null)
                        worker = group.RemoveRunning(worker);
                }
                else
                    worker = null;
                if (again != null)
                    AddScheduleWork(again);
            } while (worker != null);
        }

        public static void QueueThreadWork(ThreadWork work)
        {
            QueueWorker(work);
        }

        public static ThreadWork QueueThreadWork(Action action)
        {
            ActionThreadWork atw = new ActionThreadWork(action);
            QueueThreadWork(atw);
            return atw;
        }

        public static ScheduleWork QueueScheduleWork(ThreadWork work, DateTime execTime)
        {
            // Returns the wrapper, whose CancelWork takes it out of the table.
            ScheduleWork sw = new ScheduleWork(work);
            sw.ExecuteTime = execTime;
            work.SetOwner(sw);
            AddScheduleWork(sw);
            return sw;
        }

        public static ScheduleWork QueueScheduleWork(ThreadWork work, TimeSpan span)
        {
            return QueueScheduleWork(work, DateTime.Now + span);
        }

        public static ScheduleWork QueueScheduleWork(ThreadWork work, long millisecond)
        {
            return QueueScheduleWork(work, DateTime.Now.AddMilliseconds(millisecond));
        }

        public static TimerWork QueueTimerWork(ThreadWork work, long dueTime, long period)
        {
            // dueTime and period follow the millisecond meaning of System.Threading.Timer, where a
            // period of Timeout.Infinite gives a single run.
            TimerWork tw = CreateTimer(work);
            tw.Change(dueTime, period);
            return tw;
        }

        public static TimerWork QueueTimerWork(Action action, long dueTime, long period)
        {
            return QueueTimerWork(new ActionThreadWork(action), dueTime, period);
        }

        public static TimerWork CreateTimer(ThreadWork work)
        {
            TimerWork tw = new TimerWork(work);
            work.SetOwner(tw);
            return tw;
        }

        /// <summary>
        /// Holds one current work per thread, which CurrentWork reads during a run.
        /// </summary>
        [ThreadStatic]
        private static ThreadWork currentWork;
        public static ThreadWork CurrentWork
        {
            get { return currentWork; }
        }

        private static TimerCallback timerWorkCallback;

        /// <summary>
        /// 对应TimerWork的回调
        /// </summary>
        internal static TimerCallback TimerWorkCallback
        {
            get
            {
                if (timerWorkCallback == null)
                    Interlocked.CompareExchange(ref timerWorkCallback, ThreadExecute, null);
                return timerWorkCallback;
            }
        }

        /// <summary>
        /// 处理线程工作
        /// </summary>
        /// <param name="work"></param>
        public static void ProcessThreadWork(ThreadWork work)
        {
            if (work != null)
            {
                Exception ex = null;
                // The previous value is saved and then restored in finally, so nested
                // ProcessThreadWork calls on one thread leave the outer work current afterwards.
                ThreadWork oldCurWork = currentWork;
                currentWork = work;
                work.CurrentThread = Thread.CurrentThread;
                try
                {
                    BeforeThreadExecute btBefore = beforeThread;
                    if (btBefore != null)
                        btBefore(work);
                    work.DirectExecute();
                }
                catch (Exception ex2)
                {
                    // The exception is kept for the after hook and then rethrown. On success the
                    // after hook receives null.
                    ex = ex2;
                    throw;
                }
                finally
                {
                    AfterThreadExecute atAt = afterThread;
                    // The inner finally resets CurrentThread and currentWork even if an after hook
                    // throws.
                    try
                    {
                        if (atAt != null)
                            atAt(work, ex);
                    }
                    finally
                    {
                        work.CurrentThread = null;
                        currentWork = oldCurWork;
                    }
                }
            }
        }
    }

    public class CallbackThreadWork : ThreadWork
    {
        private TimerCallback callback;
        private WaitCallback callback2;
        private object state;

        public CallbackThreadWork(TimerCallback callback, object state)
        {
            this.callback = callback;
            this.state = state;
        }

        public CallbackThreadWork(WaitCallback callback, object state)
        {
            this.callback2 = callback;
            this.state = state;
        }

        protected override void Execute()
        {
            // Each constructor sets only one callback, so exactly one of them runs with the stored
            // state.
            if (callback != null)
                callback(state);
            else if(this.callback2 != null)
                callback2(state);
        }
    }

    public class ActionThreadWork : ThreadWork
    {
        private Action action;

        public ActionThreadWork(Action action)
        {
            this.action = action;
        }

        protected override void Execute()
        {
            if (action != null)
                action();
        }
    }

    /// <summary>
    /// 按排期执行的工作
    /// </summary>
    public class ScheduleWork : IThreadWorker
    {
        /// <summary>
        /// The values are ordered so that they can be compared. Below Finished means the work can
        /// still run or repeat, and Finished or above means it is done.
        /// </summary>
        public const int Status_Scheduling = 1;
        public const int Status_Running = 2;
        public const int Status_Finished = 3;
        public const int Status_Cancelled = 4;

        private ThreadWork work;
        private DateTime executeTime;
        private int status;

        internal ScheduleWork(ThreadWork work)
        {
            this.work = work;
        }

        public void CancelWork()
        {
            ThreadWorkPool.RemoveScheduleWork(this);
        }

        /// <summary>
        /// 未排期、排期中、已开始执行、已结束、已取消
        /// </summary>
        public int Status
        {
            get { return status; }
            internal set { status = value; }
        }

        public ThreadWork Work
        {
            get { return work; }
        }

        public DateTime ExecuteTime
        {
            get { return executeTime; }
            internal set { executeTime = value; }
        }

        string IThreadWorker.GroupName
        {
            // The group name lives on the wrapped ThreadWork, so the wrapper and its work share
            // it.
            get { return ((IThreadWorker)this.work).GroupName; }
            set { ((IThreadWorker)this.work).GroupName = value; }
        }

        bool IThreadWorker.CheckRuning()
        {
            // Scheduled runs are never skipped here, and FinishRunning has nothing to reset.
            return true;
        }

        void IThreadWorker.FinishRunning() { }
    }

    /// <summary>
    /// 会反复执行的工作
    /// </summary>
    public class TimerWork : IDisposable, IThreadWorker
    {
        private ThreadWork work;
        private Timer timer;
        private long dueTime;
        private long period;
        /// <summary>
        /// 0 when idle and 1 while a tick runs; it is set and cleared with CompareExchange.
        /// </summary>
        private int runningFlag;

        internal TimerWork(ThreadWork work)
        {
            this.work = work;
        }

        public ThreadWork Work
        {
            get { return work; }
        }

        public long DueTime
        {
            get { return dueTime; }
        }
        public long Period
        {
            get { return period; }
        }

        public void Change(long dueTime, long period)
        {
            lock (this)
            {
                // The timer is created lazily on the first Change with this TimerWork as its
                // state, which ThreadExecute then receives as the worker.
                if (timer == null)
                    timer = new Timer(ThreadWorkPool.TimerWorkCallback, this, dueTime, period);
                else
                    timer.Change(dueTime, period);
                this.dueTime = dueTime;
                this.period = period;
            }
        }

        public void Dispose()
        {
            lock (this)
            {
                if (timer != null)
                {
                    timer.Change(Timeout.Infinite, Timeout.Infinite);
                    timer.Dispose();
                }
            }
        }

        public bool CheckRuning()
        {
            // Returns true only for the caller that moved the flag from 0 to 1.
            return Interlocked.CompareExchange(ref runningFlag, 1, 0) == 0;
        }

        public void FinishRunning()
        {
            Interlocked.CompareExchange(ref runningFlag, 0, 1);
        }

        string IThreadWorker.GroupName
        {
            get { return ((IThreadWorker)this.work).GroupName; }
            set { ((IThreadWorker)this.work).GroupName = value; }
        }
    }
}
