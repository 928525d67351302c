/*
 * Single-instance scheduler that runs timed tasks on the thread pool at their start times. A
 * background dispatcher thread takes the next task from the shared collection, sleeps until its
 * start time and then queues its Execute. Tasks whose start time has already passed are removed
 * instead of run. AddTask restarts the dispatcher when a new task is due before the current one.
 * The dispatcher stops itself once the collection has no next task.
 */
using System;
using System.Threading.Tasks;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System.Threading;
using System.Runtime.Caching;
using System.Runtime.Caching.Configuration;
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 任务调度器
    /// </summary>
    public partial class TaskCenter
    {
        public TaskCenter() 
        {

        }


        #region single instance
        public static TaskCenter Current()
        {
            return InnerInstance.instance;
        }

        /// <summary>
        /// The nested static constructor runs on the first access to Current, which creates the
        /// shared instance lazily and thread-safely.
        /// </summary>
        private class InnerInstance
        {
            static InnerInstance() { instance = new TaskCenter(); }
            internal static TaskCenter instance = null;
        }
        #endregion

        #region task management

        private static object tasksSyncLockObject = new object();
        private static object tasksExecuteLockObject = new object();

        public void InitData(TaskCollection taskContents)
        {
            Tasks = taskContents;
            if (Tasks != null && Tasks.Count > 0)
                ExecuteTasks();
        }

        public TaskCollection Tasks { set; get; }

        public bool IsRun { set; get; }

        private Thread executor = null;

        /// <summary>
        /// The lock and the null check ensure that at most one dispatcher thread runs. It is a
        /// background thread, so it does not keep the process alive.
        /// </summary>
        public void ExecuteTasks()
        {
            lock (tasksExecuteLockObject)
            {
                if (executor == null)
                {
                    executor = new Thread(Dispatcher);
                    executor.IsBackground = true;
                    executor.Start();
                    IsRun = true;
                }
            }
        }

        private void Dispatcher()
        {
            IsRun = true;
            TimeSpan ts = new TimeSpan(0, 0, 0, 0, 0);

            while (IsRun)
            {
                if (!Tasks.GetNextTask())
                {
                    Stop();
                    return;
                }
                var current = Tasks.Current;
                if (Tasks.Current != null)
                {
                    Console.WriteLine(string.Format("addtime{0},noticeTime{1}", DateTime.Now, current.StartTime));
                    var startTime = current.StartTime;
                    var span = startTime - DateTime.Now;
                    // A task that is already due or overdue takes the else branch and is removed
                    // without running.
                    if (span > ts)
                    {
                        // Each wait is capped at 14 days. A task due in 20 days sleeps 14 days and
                        // then waits out the remaining time before it is queued.
                        while (span.TotalDays > 14)
                        {
                            // Thread.Sleep rejects spans above Int32.MaxValue milliseconds, about
                            // 24.8 days, which is why each sleep is capped. The span is recomputed
                            // after every sleep.
                            Thread.Sleep(new TimeSpan(14, 0, 0, 0));
                            span = startTime - DateTime.Now;
                        }
                        if (span > ts)
                        {
                            Thread.Sleep(span);
                        }
                        // The TaskContent itself is passed as the callback's state.
                        ThreadPool.QueueUserWorkItem(current.Task.Execute, current);
                    }
                    else
                    {
                        RemoveTask(current);
                    }
                }
            }
        }

        public void Stop()
        {
            if (executor != null)
            {
                lock (tasksExecuteLockObject)
                {
                    Thread tmpExecutor = executor;
                    executor = null;
                    IsRun = false;
                    // When Stop runs on the dispatcher thread itself, Abort raises
                    // ThreadAbortException right here. ResetAbort cancels it so that Dispatcher
                    // can return normally.
                    if (tmpExecutor.ThreadState != ThreadState.Aborted && tmpExecutor.ThreadState != ThreadState.Stopped)
                    {
                        try
                        {
                            tmpExecutor.Abort();
                        }
                        catch (ThreadAbortException)
                        {
                            Thread.ResetAbort();
                        }
                    }
                }
            }
        }

        public void Reset()
        {
            Stop();
            ExecuteTasks();
        }

        public void AddTask(TaskContent taskContent)
        {
            lock (tasksSyncLockObject)
            {
                if (Tasks == null)
                    Tasks = new TaskCollection();
                Tasks.AddTask(taskContent);
                // Without a restart, a new task due before the one the dispatcher is sleeping on
                // would wait until that sleep ends. Restarting lets the new dispatcher pick the
                // earlier task first.
                if (Tasks.Current != null && taskContent.StartTime < Tasks.Current.StartTime)
                {
                    Reset();
                }

                // Starts the dispatcher again if it had stopped, for example after the collection
                // ran out of tasks.
                if (!IsRun)
                    ExecuteTasks();
            }
        }

        public void RemoveTask(TaskContent taskContent)
        {
            lock (tasksSyncLockObject)
            {
                if (Tasks == null)
                    return;

                Tasks.RemoveTask(taskContent);
            }
        }
        #endregion

    }
}
