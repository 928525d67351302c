/*
 * Implements a repeating task that BackgroundTaskExecutor's loop drives. Each Execute runs the
 * action only while the task is enabled, counts consecutive failures and schedules the next run
 * Interval milliseconds later. A static pool holds at most one task per LoopId, and tasks with no
 * id are never pooled. After eleven consecutive failures, Enable turns false, so GetTasks leaves
 * the task out; Recreate builds a fresh task with a zero error count.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 轮询后台任务类
    /// </summary>
    public class LoopBackgroundTask : ILoopBackgroundTask
    {
        private Action<LoopBackgroundTask> action;

        public DateTime NextExecuteTime
        {
            get;
            set;
        } = DateTime.Now;

        public bool Finish
        {
            get;
            set;
        } = false;

        public LoopBackgroundTask(Action<LoopBackgroundTask> action, int interval)
        {
            this.action = action;
            this.Interval = interval;
        }

        /// <summary>
        /// A null parameterless action becomes a no-op lambda, so the action field here is never
        /// null and Enable depends only on Interval and the error count.
        /// </summary>
        public LoopBackgroundTask(Action action, int interval) : this(task => { if (action != null) action(); }, interval)
        {
        }

        public LoopBackgroundTask(Action<LoopBackgroundTask> action, int interval, string loopId)
        {
            this.action = action;
            this.Interval = interval;
            this.LoopId = loopId;
        }
        /// <summary>
        /// 是否开启
        /// </summary>
		public virtual bool Enable
        {
            get
            {
                return (this.action != null && this.Interval > 0 && this.ExecuteErrorCount <= 10);
            }
        }

        public int Interval
        {
            get;
            set;
        }

        /// <summary>
        /// 任务错误执行次数
        /// </summary>
        public int ExecuteErrorCount
        {
            get;
            private set;
        }

        /// <summary>
        /// 轮询任务唯一 ID   唯一Id的任务当初执行后只会存在一个线程执行，即使多次执行也会GetThread失败。
        /// </summary>
        public string LoopId
        {
            get;
            set;
        }

        private static List<LoopBackgroundTask> tasksInPool = new System.Collections.Generic.List<LoopBackgroundTask>();

        public static void SetTasksToPool(ILoopBackgroundTask[] tasks)
        {
            if (tasks != null)
            {
                foreach (var item in tasks)
                {
                    // Items that are not LoopBackgroundTask become null through the as-cast, and
                    // SetTaskToPool skips them.
                    PeltaLin.Domain.Objects.LoopBackgroundTask.SetTaskToPool(item as PeltaLin.Domain.Objects.LoopBackgroundTask);
                }
            }
        }
        public static void SetTaskToPool(LoopBackgroundTask task)
        {
            // The first task wins for a given LoopId: adding a second task with the same id leaves
            // the original one in the pool.
            if (tasksInPool != null && task != null && !string.IsNullOrEmpty(task.LoopId) && !tasksInPool.Any(T => T.LoopId == task.LoopId))
            {
                tasksInPool.Add(task);
            }
        }
        public static ILoopBackgroundTask[] GetTasks()
        {
            if (tasksInPool == null)
                return new ILoopBackgroundTask[0];
            return tasksInPool.Where(o => o.Enable).Select(o => o as ILoopBackgroundTask).ToArray();
        }
    
        public static LoopBackgroundTask GetTask(string loopId)
        {
            if (tasksInPool == null)
                return null;
            return tasksInPool.FirstOrDefault(T => T.LoopId == loopId);
        }
        
        public void Execute()
        {
            try
            {
                if (!this.Enable)
                {
                    return;
                }
                this.action.Invoke(this);

                this.ExecuteErrorCount = 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(string.Format("轮询任务{0}次重试！{1}", this.ExecuteErrorCount, ex));

                this.ExecuteErrorCount += 1;
            }

            // Reached after a success or a caught failure. A disabled task returns earlier and
            // keeps its old time. With Interval 5000, a run ending at time T is next due at T plus
            // 5 s.
            this.NextExecuteTime = DateTime.Now.AddMilliseconds(this.Interval);
        }

        public static LoopBackgroundTask Recreate(LoopBackgroundTask old)
        {
            return new LoopBackgroundTask(old.action, old.Interval, old.LoopId);
        }
    }
}
