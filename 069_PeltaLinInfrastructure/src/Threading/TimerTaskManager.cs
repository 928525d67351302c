/*
 * Runs named recurring callbacks on the thread pool, driven by one one-shot Timer that is re-armed
 * for the earliest due task after every change and every tick. AddOrUpdate and UpdateSchedule
 * store TimerTaskItem entries by id, with due times kept as Stopwatch ticks, and start the
 * manager. OnTimerTick collects due tasks under syncRoot, advances their next run, bumps
 * RunningCount and queues a TimerTaskDispatchItem snapshot for each. RunTask checks that snapshot
 * against the dictionary, the item version and the dispatch generation before calling the action,
 * and CompleteDispatch then releases the slot and re-arms the timer. Stop, Clear, removing the
 * last task and Dispose bump the generation, so work that is already queued is skipped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Core;

namespace PeltaLin.Infrastructure.Threading
{
    /// <summary>
    /// 定时任务管理器，使用最近到期时间驱动回调，任务更新或移除时会立即重建定时器。
    /// </summary>
    public sealed class TimerTaskManager : IDisposable
    {
        /// <summary>
        /// 默认定时任务管理器。
        /// </summary>
        private static readonly TimerTaskManager defaultManager = new TimerTaskManager(false);
        /// <summary>
        /// 定时任务管理器同步锁。
        /// </summary>
        private readonly object syncRoot = new object();
        /// <summary>
        /// 定时回调并发保护锁，保证同一时刻只有一个定时器回调扫描任务。
        /// </summary>
        private readonly object tickSyncRoot = new object();
        /// <summary>
        /// 定时任务明细字典。
        /// </summary>
        private readonly Dictionary<string, TimerTaskItem> taskItems = new Dictionary<string, TimerTaskItem>();
        /// <summary>
        /// 当前定时器对象。
        /// </summary>
        private Timer timer;
        /// <summary>
        /// 是否已经启动。
        /// </summary>
        private bool started;
        /// <summary>
        /// 是否已经释放资源。
        /// </summary>
        private bool disposed;
        /// <summary>
        /// 定时任务管理器是否允许释放资源。
        /// </summary>
        private readonly bool canDispose;
        /// <summary>
        /// 当前分发代次，用于废弃停止、移除或清空前已经投递的任务。
        /// </summary>
        private long dispatchGeneration;
        /// <summary>
        /// 定时器最大延迟，避免长间隔任务触发超长延迟异常。
        /// </summary>
        private static readonly TimeSpan maximumTimerDueTime = TimeSpan.FromMilliseconds(int.MaxValue);
        /// <summary>
        /// 定时器不自动重复回调时使用的时间参数。
        /// </summary>
        private static readonly TimeSpan infiniteTimerDueTime = TimeSpan.FromMilliseconds(-1);

        /// <summary>
        /// 创建定时任务管理器。
        /// </summary>
        public TimerTaskManager() : this(true)
        {
        }

        /// <summary>
        /// 创建定时任务管理器。
        /// </summary>
        /// <param name="canDispose">是否允许释放资源。</param>
        private TimerTaskManager(bool canDispose)
        {
            // Only Default is built with false; its Dispose stops and clears instead of disposing
            // the timer.
            this.canDispose = canDispose;
        }

        /// <summary>
        /// 获取默认定时任务管理器。
        /// </summary>
        public static TimerTaskManager Default
        {
            get { return defaultManager; }
        }

        /// <summary>
        /// 获取任务数量。
        /// </summary>
        public int Count
        {
            get
            {
                lock (syncRoot)
                {
                    return taskItems.Count;
                }
            }
        }

        /// <summary>
        /// 获取管理器是否已经启动。
        /// </summary>
        public bool IsStarted
        {
            get
            {
                lock (syncRoot)
                {
                    return started;
                }
            }
        }

        /// <summary>
        /// 启动定时任务管理器。
        /// </summary>
        public void Start()
        {
            lock (syncRoot)
            {
                ThrowIfDisposed();
                if (started)
                {
                    return;
                }
                // Start with no tasks leaves started false; AddOrUpdate sets started itself, so
                // Start matters mainly for resuming after Stop while tasks remain.
                if (taskItems.Count == 0)
                {
                    return;
                }
                // The timer must exist and started must be true before scheduling, because
                // ScheduleNextTimerLocked returns early otherwise.
                EnsureTimer();
                started = true;
                ScheduleNextTimerLocked();
            }
        }

        /// <summary>
        /// 停止定时任务管理器。
        /// </summary>
        public void Stop()
        {
            lock (syncRoot)
            {
                if (!started)
                {
                    return;
                }
                // Tasks and their NextRunTimestamp are kept; after a later Start, an overdue task
                // runs once and CalculateNextRunTime skips the missed periods.
                StopTimerLocked(true);
            }
        }

        /// <summary>
        /// 添加或更新一个任务，默认次数不同时调用回调，执行中跳过，并等设置的间隔时间后调用回调。
        /// </summary>
        /// <param name="taskId">任务编号。</param>
        /// <param name="interval">执行间隔。</param>
        /// <param name="action">执行回调。</param>
        public void AddOrUpdate(string taskId, TimeSpan interval, Action action)
        {
            // dueTime equals interval here, so the first run comes one interval after the call.
            AddOrUpdate(taskId, interval, interval, action, false);
        }

        /// <summary>
        /// 添加或更新一个任务，默认次数不同时调用回调，执行中跳过，并等设置的间隔时间后调用回调。
        /// </summary>
        /// <param name="taskId">任务编号。</param>
        /// <param name="dueTime">首次执行等待时间。</param>
        /// <param name="interval">执行间隔。</param>
        /// <param name="action">执行回调。</param>
        public void AddOrUpdate(string taskId, TimeSpan dueTime, TimeSpan interval, Action action)
        {
            AddOrUpdate(taskId, dueTime, interval, action, false);
        }

        /// <summary>
        /// 添加或更新一个任务，默认次数不同时调用回调，执行中跳过，并等设置的间隔时间后调用回调。
        /// </summary>
        /// <param name="taskId">任务编号。</param>
        /// <param name="dueTime">首次执行等待时间。</param>
        /// <param name="interval">执行间隔。</param>
        /// <param name="action">执行回调。</param>
        /// <param name="allowConcurrentExecution">是否允许并发执行，并发数为默认线程池大小。</param>
        public void AddOrUpdate(string taskId, TimeSpan dueTime, TimeSpan interval, Action action, bool allowConcurrentExecution)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            // The null check is needed here because the wrapping lambda is never null and would
            // pass the later check.
            AddOrUpdate(taskId, dueTime, interval, context => action(), allowConcurrentExecution);
        }

        /// <summary>
        /// 添加或更新一个任务，默认次数不同时调用回调，执行中跳过，并等设置的间隔时间后调用回调。
        /// </summary>
        /// <param name="taskId">任务编号。</param>
        /// <param name="dueTime">首次执行等待时间。</param>
        /// <param name="interval">执行间隔。</param>
        /// <param name="action">执行回调。</param>
        /// <param name="allowConcurrentExecution">是否允许并发执行，并发数为默认线程池大小。</param>
        public void AddOrUpdate(string taskId, TimeSpan dueTime, TimeSpan interval, Action<TimerTaskContext> action, bool allowConcurrentExecution)
        {
            if (string.IsNullOrWhiteSpace(taskId))
            {
                throw new ArgumentNullException("taskId");
            }
            // A zero dueTime is allowed and makes the task due at the next scan, while interval
            // must be positive so every run moves the next run forward.
            if (dueTime < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException("dueTime");
            }
            if (interval <= TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException("interval");
            }
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            lock (syncRoot)
            {
                ThrowIfDisposed();
                long now = GetMonotonicTimestamp();
                // Converts dueTime to Stopwatch ticks and adds it to now, saturating at
                // long.MaxValue instead of overflowing.
                long nextRunTimestamp = AddTimestampSafely(now, dueTime);
                TimerTaskItem item;
                if (taskItems.TryGetValue(taskId, out item))
                {
                    // The existing instance is updated in place and its Version goes up, so
                    // dispatches that are queued but not yet started skip; RunningCount is kept,
                    // so a callback still running keeps blocking non-concurrent re-entry.
                    item.Update(dueTime, interval, action, allowConcurrentExecution, nextRunTimestamp);
                }
                else
                {
                    item = new TimerTaskItem(taskId, dueTime, interval, action, allowConcurrentExecution, nextRunTimestamp);
                    taskItems[taskId] = item;
                }
                EnsureTimer();
                // Adding or updating starts the manager even after an explicit Stop.
                started = true;
                ScheduleNextTimerLocked();
            }
        }

        /// <summary>
        /// 不改动任务回调和并发状态，仅更新任务的首次执行等待时间和执行间隔。
        /// 用于已存在任务只需要调整下次执行时间时，避免重新添加任务后错过原本已经排期的通知。
        /// </summary>
        /// <param name="taskId">任务编号。</param>
        /// <param name="dueTime">下一次执行时间。</param>
        /// <param name="interval">后续执行间隔。</param>
        public bool UpdateSchedule(string taskId, TimeSpan dueTime, TimeSpan interval)
        {
            if (string.IsNullOrWhiteSpace(taskId))
            {
                throw new ArgumentNullException("taskId");
            }
            if (dueTime < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException("dueTime");
            }
            if (interval <= TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException("interval");
            }
            lock (syncRoot)
            {
                ThrowIfDisposed();
                TimerTaskItem item;
                if (!taskItems.TryGetValue(taskId, out item))
                {
                    // An unknown id returns false and does not start the manager.
                    return false;
                }
                long now = GetMonotonicTimestamp();
                long nextRunTimestamp = AddTimestampSafely(now, dueTime);
                // The action and concurrency flag stay the same, but Version still goes up, so
                // pending dispatches of this task are dropped.
                item.UpdateSchedule(dueTime, interval, nextRunTimestamp);
                EnsureTimer();
                started = true;
                ScheduleNextTimerLocked();
                return true;
            }
        }

        /// <summary>
        /// 移除一个任务。
        /// </summary>
        /// <param name="taskId">任务编号。</param>
        public bool Remove(string taskId)
        {
            // A blank id returns false here, whereas AddOrUpdate throws for it.
            if (string.IsNullOrWhiteSpace(taskId))
            {
                return false;
            }
            lock (syncRoot)
            {
                bool removed = taskItems.Remove(taskId);
                if (removed && taskItems.Count == 0)
                {
                    // Removing the last task stops the manager and bumps the generation, so a
                    // later AddOrUpdate is needed to start it again.
                    StopTimerLocked(true);
                }
                else if (removed)
                {
                    // Queued dispatches of the removed item fail IsDispatchValid because it is no
                    // longer in the dictionary.
                    ScheduleNextTimerLocked();
                }
                return removed;
            }
        }

        /// <summary>
        /// 判断是否存在指定任务。
        /// </summary>
        /// <param name="taskId">任务编号。</param>
        public bool Contains(string taskId)
        {
            if (string.IsNullOrWhiteSpace(taskId))
            {
                return false;
            }
            lock (syncRoot)
            {
                return taskItems.ContainsKey(taskId);
            }
        }

        /// <summary>
        /// 清空全部任务。
        /// </summary>
        public void Clear()
        {
            lock (syncRoot)
            {
                taskItems.Clear();
                // The generation goes up even when the manager was not started.
                StopTimerLocked(true);
            }
        }

        /// <summary>
        /// 获取全部任务信息。
        /// </summary>
        public IList<TimerTaskInfo> GetTaskInfos()
        {
            List<TimerTaskInfo> list = new List<TimerTaskInfo>();
            // Taken before the lock, so each NextDueTime is measured from this moment.
            long now = GetMonotonicTimestamp();
            lock (syncRoot)
            {
                foreach (TimerTaskItem item in taskItems.Values)
                {
                    // IsRunning becomes true when one or more dispatches of the task are in
                    // flight.
                    list.Add(item.ToInfo(item.RunningCount, now));
                }
            }
            return list;
        }

        /// <summary>
        /// 释放定时任务管理器资源。
        /// </summary>
        public void Dispose()
        {
            if (!canDispose)
            {
                // The shared Default instance stays usable, because a later AddOrUpdate starts it
                // again.
                Stop();
                Clear();
                return;
            }
            lock (syncRoot)
            {
                if (disposed)
                {
                    return;
                }
                // After this, Start, AddOrUpdate and UpdateSchedule throw, while Remove, Contains
                // and Clear still work on the empty dictionary.
                disposed = true;
                started = false;
                taskItems.Clear();
                dispatchGeneration++;
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        /// <summary>
        /// 确保定时器已经创建。
        /// </summary>
        private void EnsureTimer()
        {
            if (timer == null)
            {
                // Created disarmed, with no due time and no period; only ScheduleNextTimerLocked
                // arms it, and always as a one-shot.
                timer = new Timer(OnTimerTick, null, Timeout.Infinite, Timeout.Infinite);
            }
        }

        /// <summary>
        /// 停止定时器，并决定是否废弃已经投递但尚未执行的任务。
        /// </summary>
        /// <param name="increaseGeneration">是否增加分发代次。</param>
        private void StopTimerLocked(bool increaseGeneration)
        {
            // Stopping keeps both the tasks and the timer object, and only disarms the timer.
            started = false;
            if (increaseGeneration)
            {
                dispatchGeneration++;
            }
            if (timer != null)
            {
                timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        /// <summary>
        /// 根据全部任务的下次到期时间重置定时器。
        /// </summary>
        private void ScheduleNextTimerLocked()
        {
            // Schedules requested from CompleteDispatch after a Stop or Dispose do nothing here,
            // so they cannot re-arm the timer.
            if (!started || disposed || timer == null)
            {
                return;
            }
            if (taskItems.Count == 0)
            {
                timer.Change(Timeout.Infinite, Timeout.Infinite);
                return;
            }
            long now = GetMonotonicTimestamp();
            long nextRunTimestamp = GetNextRunnableTimestampLocked();
            // Every task is busy and disallows concurrency, so the timer stays disarmed until
            // CompleteDispatch frees a slot and schedules again.
            if (nextRunTimestamp == long.MaxValue)
            {
                timer.Change(infiniteTimerDueTime, infiniteTimerDueTime);
                return;
            }
            // A one-shot call with period -1; the finally block in OnTimerTick re-arms it after
            // each scan.
            timer.Change(CalculateTimerDueTime(nextRunTimestamp, now), infiniteTimerDueTime);
        }

        /// <summary>
        /// 获取下一个可以被投递的任务时间点。
        /// 并发开关关闭且正在执行的任务需要等待并发槽释放，不能继续指示定时器立即轮询，否则会全速扫描并记录大量输出。
        /// </summary>
        private long GetNextRunnableTimestampLocked()
        {
            long nextRunTimestamp = long.MaxValue;
            foreach (TimerTaskItem item in taskItems.Values)
            {
                // A busy non-concurrent task can have a past due time; counting it would set a
                // zero wait, and the timer would fire over and over without running anything.
                if (item.RunningCount > 0 && !item.AllowConcurrentExecution)
                {
                    continue;
                }
                if (item.NextRunTimestamp < nextRunTimestamp)
                {
                    nextRunTimestamp = item.NextRunTimestamp;
                }
            }
            return nextRunTimestamp;
        }

        /// <summary>
        /// 重新调度定时器。
        /// </summary>
        private void RescheduleNextTimer()
        {
            lock (syncRoot)
            {
                ScheduleNextTimerLocked();
            }
        }

        /// <summary>
        /// 在扫描并发冲突时临时延后下一轮扫描。
        /// 不改动任务真实下次执行时间，避免并发槽释放后错过任务。
        /// </summary>
        /// <param name="dueTime">延后等待时间。</param>
        private void RescheduleTimerAfter(TimeSpan dueTime)
        {
            lock (syncRoot)
            {
                if (started && !disposed && timer != null && taskItems.Count > 0)
                {
                    timer.Change(dueTime, infiniteTimerDueTime);
                }
            }
        }

        /// <summary>
        /// 定时器回调，取出全部到期任务并投递到线程池执行。
        /// </summary>
        private void OnTimerTick(object state)
        {
            // TryEnter does not block; a tick that overlaps a running scan retries after 1 ms
            // instead of waiting on the lock.
            if (!Monitor.TryEnter(tickSyncRoot))
            {
                // 上一轮扫描还没结束时，短暂延后本轮扫描，避免定时器回调在任务投递慢或线程池压力高时堆积。
                RescheduleTimerAfter(TimeSpan.FromMilliseconds(1));
                return;
            }
            try
            {
                try
                {
                    // For each returned item, CollectDueTasks has already advanced
                    // NextRunTimestamp and incremented RunningCount.
                    List<TimerTaskDispatchItem> dueTasks = CollectDueTasks();
                    foreach (TimerTaskDispatchItem dueTask in dueTasks)
                    {
                        TimerTaskDispatchItem capturedDueTask = dueTask;
                        try
                        {
                            if (!ThreadPool.QueueUserWorkItem(RunTask, capturedDueTask))
                            {
                                // When queueing fails, the RunningCount increment is undone, so a
                                // non-concurrent task is not left blocked.
                                CompleteDispatch(capturedDueTask);
                                WriteTaskException(
                                    capturedDueTask.TaskItem.TaskId,
                                    new InvalidOperationException("定时任务投递线程池失败。"));
                            }
                        }
                        catch (Exception ex)
                        {
                            CompleteDispatch(capturedDueTask);
                            WriteTaskException(capturedDueTask.TaskItem.TaskId, ex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    WriteTaskException("TimerTick", ex);
                }
            }
            finally
            {
                // Re-arms even if scanning threw; this runs while tickSyncRoot is still held, so a
                // tick that fires at once retries after 1 ms.
                RescheduleNextTimer();
                Monitor.Exit(tickSyncRoot);
            }
        }

        /// <summary>
        /// 收集本轮到期任务。
        /// </summary>
        private List<TimerTaskDispatchItem> CollectDueTasks()
        {
            List<TimerTaskDispatchItem> list = new List<TimerTaskDispatchItem>();
            long now = GetMonotonicTimestamp();
            lock (syncRoot)
            {
                // Ticks that arrive after Stop or Dispose collect nothing.
                if (!started || disposed)
                {
                    return list;
                }
                foreach (TimerTaskItem item in taskItems.Values)
                {
                    if (item.NextRunTimestamp > now)
                    {
                        continue;
                    }
                    if (item.RunningCount > 0 && !item.AllowConcurrentExecution)
                    {
                        continue;
                    }
                    // The next run is moved forward before dispatch, so the timer scheduled after
                    // this scan aims past the current run.
                    CalculateNextRunTime(item, now);
                    item.RunningCount++;
                    // The snapshot records the current Version and generation for the check in
                    // RunTask.
                    list.Add(new TimerTaskDispatchItem(item, item.Version, dispatchGeneration));
                }
            }
            return list;
        }

        /// <summary>
        /// 计算下一次执行时间，并把停止调度跳过的时间点直接跳到下一轮。
        /// 不能逐个补执行，否则停止周期越长恢复时补发通知越多。
        /// </summary>
        private static void CalculateNextRunTime(TimerTaskItem item, long nowTimestamp)
        {
            // Normal case: at a Frequency of 10,000,000 and an interval of 1 s, a run due at tick
            // 100,000,000 scanned at 100,200,000 gets its next run at 110,000,000, which is later
            // than now.
            long nextTimestamp = AddTimestampSafely(item.NextRunTimestamp, item.Interval);
            if (nextTimestamp > nowTimestamp)
            {
                item.NextRunTimestamp = nextTimestamp;
                return;
            }
            long intervalTimestamp = TimeSpanToTimestamp(item.Interval);
            if (intervalTimestamp <= 0)
            {
                // A non-positive tick interval parks the task at long.MaxValue, so it is never due
                // again.
                item.NextRunTimestamp = long.MaxValue;
                return;
            }
            // Example with interval 10M ticks, last due 100M and now 135M: next is 110M, skipped =
            // (135M − 110M) / 10M + 1 = 3, so the new due is 140M, with one run now and no
            // backlog.
            long skippedCount = (nowTimestamp - nextTimestamp) / intervalTimestamp + 1;
            item.NextRunTimestamp = AddTimestampSafely(nextTimestamp, skippedCount, intervalTimestamp);
        }

        /// <summary>
        /// 获取运行时用于任务调度的单调递增时间戳，不受系统本地时间设置影响。
        /// 存储的是 Stopwatch 计时器滴答数（Stopwatch.Frequency 分之一秒），而不是物理毫秒数，
        /// 不能直接当成毫秒相减。
        /// </summary>
        private static long GetMonotonicTimestamp()
        {
            // Stopwatch ticks are not affected by changes to the wall clock.
            return Stopwatch.GetTimestamp();
        }

        /// <summary>
        /// 将 TimeSpan 转换成 Stopwatch 计时器滴答数。
        /// 如果 TimeSpan 很小但非零，保留 1 个最小单位刻度，避免任务被静默丢失触发。
        /// </summary>
        private static long TimeSpanToTimestamp(TimeSpan interval)
        {
            if (interval <= TimeSpan.Zero)
            {
                return 0;
            }
            // Example: 1.5 s at a Frequency of 10,000,000 gives 15,000,000 ticks.
            double timestampValue = interval.TotalSeconds * Stopwatch.Frequency;
            // Very large spans saturate at long.MaxValue instead of being cast from an
            // out-of-range double.
            if (timestampValue >= long.MaxValue)
            {
                return long.MaxValue;
            }
            // A positive span shorter than one tick becomes 1, so the task still moves forward.
            if (timestampValue < 1)
            {
                return 1;
            }
            return (long)timestampValue;
        }

        /// <summary>
        /// 安全地做单调时间戳加法，避免长周期任务或系统运行较久后出现溢出。
        /// </summary>
        private static long AddTimestampSafely(long baseTimestamp, TimeSpan offset)
        {
            // Uses count 1 so one overflow check serves both overloads.
            return AddTimestampSafely(baseTimestamp, 1, TimeSpanToTimestamp(offset));
        }

        /// <summary>
        /// 把下一次执行时间点换算成定时器还要等待多久。
        /// 这个方法的入参都是 Stopwatch 计时器滴答数，
        /// 要先按秒频率换算成毫秒，再取 Timer 等待时间。
        /// </summary>
        private static TimeSpan CalculateTimerDueTime(long nextRunTimestamp, long nowTimestamp)
        {
            if (nextRunTimestamp <= nowTimestamp)
            {
                return TimeSpan.Zero;
            }
            // Example: a gap of 25,000 ticks at a Frequency of 10,000,000 is 25,000 × 1000 /
            // 10,000,000 = 2.5 ms.
            double elapsedMilliseconds = (nextRunTimestamp - nowTimestamp) * 1000d / Stopwatch.Frequency;
            // Waits are capped at int.MaxValue ms; a task further out makes the timer fire early,
            // CollectDueTasks finds nothing due, and the timer is re-armed.
            if (elapsedMilliseconds >= maximumTimerDueTime.TotalMilliseconds)
            {
                return maximumTimerDueTime;
            }
            // A positive wait under 1 ms is rounded up to 1 ms; a zero wait occurs only when the
            // task is already due.
            if (elapsedMilliseconds < 1)
            {
                return TimeSpan.FromMilliseconds(1);
            }
            return TimeSpan.FromMilliseconds(elapsedMilliseconds);
        }

        /// <summary>
        /// 安全地按间隔批量累加单调时间戳。
        /// </summary>
        private static long AddTimestampSafely(long baseTimestamp, long count, long intervalTimestamp)
        {
            // A non-positive count or interval returns the base unchanged.
            if (count <= 0 || intervalTimestamp <= 0)
            {
                return baseTimestamp;
            }
            // Tests count × interval > long.MaxValue − base by division, so the test itself cannot
            // overflow; for example, base = MaxValue − 5, interval 3 and count 2 give 5 / 3 = 1 <
            // 2, which saturates.
            if (count > (long.MaxValue - baseTimestamp) / intervalTimestamp)
            {
                return long.MaxValue;
            }
            return baseTimestamp + count * intervalTimestamp;
        }

        /// <summary>
        /// 在线程池中执行定时任务，执行完成后减少任务执行次数并驱动下一次定时器。
        /// </summary>
        private void RunTask(object state)
        {
            TimerTaskDispatchItem dispatchItem = state as TimerTaskDispatchItem;
            if (dispatchItem == null)
            {
                return;
            }
            TimerTaskItem item = dispatchItem.TaskItem;
            Action<TimerTaskContext> action = null;
            lock (syncRoot)
            {
                // The action is read under the lock only if the snapshot still matches; after a
                // Stop, Clear, Remove, update or Dispose it stays null.
                if (IsDispatchValid(dispatchItem))
                {
                    action = item.Action;
                }
            }
            if (action == null)
            {
                // A skipped dispatch still gives back the RunningCount slot it took during the
                // scan.
                CompleteDispatch(dispatchItem);
                return;
            }
            TimerTaskContext context = new TimerTaskContext(item.TaskId);
            try
            {
                // The callback runs outside syncRoot, so a long callback does not block other
                // calls on this manager.
                action(context);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, because an unhandled exception on a
                // thread-pool thread ends the process.
                WriteTaskException(item.TaskId, ex);
            }
            finally
            {
                // Always releases the slot and re-arms the timer, whether the callback returned or
                // threw.
                CompleteDispatch(dispatchItem);
            }
        }

        /// <summary>
        /// 判断本次线程池回调是否仍然对应当前有效任务。
        /// </summary>
        private bool IsDispatchValid(TimerTaskDispatchItem dispatchItem)
        {
            TimerTaskItem currentItem;
            // ReferenceEquals is needed because a task removed and re-added under the same id gets
            // a new item, also starting at Version 1, which would otherwise match an old snapshot.
            return started
                   && !disposed
                   && taskItems.TryGetValue(dispatchItem.TaskItem.TaskId, out currentItem)
                   && ReferenceEquals(currentItem, dispatchItem.TaskItem)
                   && currentItem.Version == dispatchItem.Version
                   && dispatchGeneration == dispatchItem.DispatchGeneration;
        }

        /// <summary>
        /// 完成一次任务扫描分发，只有当前任务实例才允许操作运行次数和定时器。
        /// </summary>
        private void CompleteDispatch(TimerTaskDispatchItem dispatchItem)
        {
            if (dispatchItem == null || dispatchItem.TaskItem == null)
            {
                return;
            }
            lock (syncRoot)
            {
                TimerTaskItem item = dispatchItem.TaskItem;
                TimerTaskItem currentItem;
                // A removed or replaced item has nothing to release here, since a new instance
                // keeps its own count.
                if (!taskItems.TryGetValue(item.TaskId, out currentItem) || !ReferenceEquals(currentItem, item))
                {
                    return;
                }
                // The count never goes below zero.
                if (currentItem.RunningCount > 0)
                {
                    currentItem.RunningCount--;
                }
                // Freeing a slot can make a non-concurrent task runnable again after
                // GetNextRunnableTimestampLocked had left it out.
                ScheduleNextTimerLocked();
            }
        }

        /// <summary>
        /// 写入异常日志，并尽量避免影响其他任务或定时器存活。
        /// </summary>
        private static void WriteTaskException(string taskId, Exception ex)
        {
            // Errors while getting the logger or writing to it are swallowed, so the timer thread
            // and pool threads keep running.
            try
            {
                ILogger logger = LoggerFactory.GetLogger();
                if (logger != null)
                {
                    logger.ErrorAsync(string.Format("[TimerTaskManager]定时任务执行异常，任务编号：{0}", taskId), ex);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 检查释放状态。
        /// </summary>
        private void ThrowIfDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }
    }

    /// <summary>
    /// 定时任务执行上下文。
    /// </summary>
    public sealed class TimerTaskContext
    {
        /// <summary>
        /// 创建定时任务执行上下文。
        /// </summary>
        internal TimerTaskContext(string taskId)
        {
            // A new context is created for each run and holds only the task id.
            TaskId = taskId;
        }

        /// <summary>
        /// 获取任务编号。
        /// </summary>
        public string TaskId { get; private set; }
    }

    /// <summary>
    /// 定时任务状态信息。
    /// </summary>
    public sealed class TimerTaskInfo
    {
        /// <summary>
        /// 创建定时任务状态信息。
        /// </summary>
        internal TimerTaskInfo(string taskId, TimeSpan interval, TimeSpan nextDueTime,
            bool isRunning, bool allowConcurrentExecution)
        {
            // An immutable snapshot built by ToInfo; NextDueTime is relative to when GetTaskInfos
            // read the clock.
            TaskId = taskId;
            Interval = interval;
            NextDueTime = nextDueTime;
            IsRunning = isRunning;
            AllowConcurrentExecution = allowConcurrentExecution;
        }

        /// <summary>
        /// 获取任务编号。
        /// </summary>
        public string TaskId { get; private set; }

        /// <summary>
        /// 获取执行间隔。
        /// </summary>
        public TimeSpan Interval { get; private set; }

        /// <summary>
        /// 获取下一次到期时间。
        /// </summary>
        public TimeSpan NextDueTime { get; private set; }

        /// <summary>
        /// 获取任务是否正在执行。
        /// </summary>
        public bool IsRunning { get; private set; }

        /// <summary>
        /// 获取是否允许并发执行。
        /// </summary>
        public bool AllowConcurrentExecution { get; private set; }
    }

    /// <summary>
    /// 定时任务明细。
    /// </summary>
    internal sealed class TimerTaskItem
    {
        /// <summary>
        /// 创建定时任务明细。
        /// </summary>
        public TimerTaskItem(string taskId, TimeSpan dueTime, TimeSpan interval,
            Action<TimerTaskContext> action, bool allowConcurrentExecution, long nextRunTimestamp)
        {
            TaskId = taskId;
            // Setting fields through Update means a new item starts at Version 1.
            Update(dueTime, interval, action, allowConcurrentExecution, nextRunTimestamp);
        }

        /// <summary>
        /// 获取任务编号。
        /// </summary>
        public string TaskId { get; private set; }

        /// <summary>
        /// 获取首次执行等待时间。
        /// </summary>
        public TimeSpan DueTime { get; private set; }

        /// <summary>
        /// 获取执行间隔。
        /// </summary>
        public TimeSpan Interval { get; private set; }

        /// <summary>
        /// 获取执行回调。
        /// </summary>
        public Action<TimerTaskContext> Action { get; private set; }

        /// <summary>
        /// 获取是否允许并发执行。
        /// </summary>
        public bool AllowConcurrentExecution { get; private set; }

        /// <summary>
        /// 获取任务版本号。
        /// </summary>
        public long Version { get; private set; }

        /// <summary>
        /// 获取下一次执行的单调时间戳。
        /// </summary>
        public long NextRunTimestamp { get; set; }

        /// <summary>
        /// 获取或设置正在执行的次数。
        /// </summary>
        public int RunningCount { get; set; }

        /// <summary>
        /// 更新任务参数。
        /// </summary>
        public void Update(TimeSpan dueTime, TimeSpan interval, Action<TimerTaskContext> action,
            bool allowConcurrentExecution, long nextRunTimestamp)
        {
            DueTime = dueTime;
            Interval = interval;
            Action = action;
            AllowConcurrentExecution = allowConcurrentExecution;
            NextRunTimestamp = nextRunTimestamp;
            // Every full update bumps Version, which invalidates snapshots taken before it.
            Version++;
        }

        /// <summary>
        /// 更新任务调度时间，不影响任务回调内容或并发设置。
        /// </summary>
        public void UpdateSchedule(TimeSpan dueTime, TimeSpan interval, long nextRunTimestamp)
        {
            DueTime = dueTime;
            Interval = interval;
            NextRunTimestamp = nextRunTimestamp;
            // The schedule-only update also bumps Version, so queued dispatches of the old
            // schedule are dropped.
            Version++;
        }

        /// <summary>
        /// 转换成外部任务状态对象。
        /// </summary>
        public TimerTaskInfo ToInfo(int runningCount, long nowTimestamp)
        {
            // IsRunning comes from the runningCount argument, not from the RunningCount property.
            return new TimerTaskInfo(TaskId, Interval, CalculateNextDueTime(NextRunTimestamp, nowTimestamp),
                runningCount > 0, AllowConcurrentExecution);
        }

        /// <summary>
        /// 计算下一次执行距当前时间还有多久。
        /// 所有参数都是 Stopwatch 计时器滴答数，需要先换算秒再还原成 TimeSpan。
        /// </summary>
        private static TimeSpan CalculateNextDueTime(long nextRunTimestamp, long nowTimestamp)
        {
            if (nextRunTimestamp <= nowTimestamp)
            {
                return TimeSpan.Zero;
            }
            double totalSeconds = (double)(nextRunTimestamp - nowTimestamp) / Stopwatch.Frequency;
            double timeSpanUpperBound = TimeSpan.MaxValue.TotalSeconds;
            // Tasks parked at or near long.MaxValue can give a span that TimeSpan.FromSeconds
            // cannot represent, so such spans are reported as TimeSpan.MaxValue.
            if (totalSeconds >= timeSpanUpperBound)
            {
                return TimeSpan.MaxValue;
            }
            return TimeSpan.FromSeconds(totalSeconds);
        }
    }

    /// <summary>
    /// 定时任务线程池执行回调的快照，用于拿到最初扫描到的任务实例与版本。
    /// </summary>
    internal sealed class TimerTaskDispatchItem
    {
        /// <summary>
        /// 创建定时任务线程池执行回调的快照。
        /// </summary>
        public TimerTaskDispatchItem(TimerTaskItem taskItem, long version, long dispatchGeneration)
        {
            // Holds the exact instance seen during the scan, together with its version and
            // generation at that time, for RunTask and CompleteDispatch to compare.
            TaskItem = taskItem;
            Version = version;
            DispatchGeneration = dispatchGeneration;
        }

        /// <summary>
        /// 获取原始任务实例，不能用当前字典中的任务重建状态。
        /// </summary>
        public TimerTaskItem TaskItem { get; private set; }

        /// <summary>
        /// 获取版本号。
        /// </summary>
        public long Version { get; private set; }

        /// <summary>
        /// 获取分发代次。
        /// </summary>
        public long DispatchGeneration { get; private set; }
    }
}
