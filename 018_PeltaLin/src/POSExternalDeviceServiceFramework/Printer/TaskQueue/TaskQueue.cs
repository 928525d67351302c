/*
 * Runs the tasks of one queue one at a time, oldest first, on a thread-pool task. The status field
 * is changed only through Interlocked and acts as the run flag: 0 idle, 1 a runner active, 2
 * waiting on the retry timer. AddTask appends a task and starts Execute only when it wins the
 * switch from 0 to 1. Execute pops and runs tasks until the list is empty, or until a task fails
 * with a positive delay. That task goes back to the head, and a one-shot timer later resumes
 * through ExecuteOnTimer. The list is guarded by locking on itself.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue
{
    /// <summary>
    /// 任务队列
    /// </summary>
    class TaskQueue : ITaskQueue
    {
        private string queueId;
        /// <summary>
        /// 0未执行，1正在执行，2延迟执行
        /// </summary>
        private int status;
        /// <summary>
        /// Created when the first delay happens and then reused for later delays.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Also serves as the lock object for every list access.
        /// </summary>
        private readonly LinkedList<BaseTask> queue = new LinkedList<BaseTask>();

        public TaskQueue(string queueId)
        {
            this.queueId = queueId;
        }

        /// <summary>
        /// 队列Id
        /// </summary>
        public string QueueId { get { return queueId; } }

        /// <summary>
        /// 增加任务
        /// </summary>
        /// <param name="task"></param>
        public void AddTask(BaseTask task)
        {
            Push(task);
            // When status is 1 or 2 no new runner starts; the active loop or the pending timer
            // will reach the new task.
            if (System.Threading.Interlocked.CompareExchange(ref status, 1, 0) == 0)
            {
                try
                {
                    System.Threading.Tasks.Task.Factory.StartNew(Execute);
                }
                catch (Exception e)
                {
                    // Reverts to idle so a later AddTask can try again; the task stays queued.
                    System.Threading.Interlocked.CompareExchange(ref status, 0, 1);
                    Infrastructure.Data.Log.LoggerFactory.GetLogger().Error($"[{queueId}] 启动任务“{task.GetTaskDesc()}”时，出现未知异常。", e);
                }
            }
        }

        /// <summary>
        /// 具有任务
        /// </summary>
        private bool HasTask
        {
            get
            {
                lock (queue)
                {
                    return queue.Count > 0;
                }
            }
        }

        /// <summary>
        /// 可用任务数量
        /// </summary>
        public int AvailableTaskCount
        {
            get
            {
                lock (queue)
                {
                    return this.queue.Count;
                }
            }
        }

        /// <summary>
        /// 压入
        /// </summary>
        /// <param name="task"></param>
        private void Push(BaseTask task)
        {
            lock (queue)
            {
                queue.AddLast(task);
            }
        }

        /// <summary>
        /// 压入首部
        /// </summary>
        /// <param name="task"></param>
        private void PushHead(BaseTask task)
        {
            lock (queue)
            {
                queue.AddFirst(task);
            }
        }

        /// <summary>
        /// 弹出
        /// </summary>
        /// <returns></returns>
        private BaseTask Pop()
        {
            lock (queue)
            {
                // An empty list returns null, which the Execute loop takes as the signal to stop.
                if (queue.Count > 0)
                {
                    var task = queue.First.Value;
                    queue.RemoveFirst();
                    return task;
                }
            }
            return null;
        }

        /// <summary>
        /// 执行
        /// </summary>
        private void Execute()
        {
            try
            {
                var hasTask = false;
                do
                {
                    hasTask = false;
                    // Local state to publish when this pass ends: 0 for idle, or 2 when a delayed
                    // retry is pending.
                    var status = 0;
                    // Each task in this pass gets its own args object.
                    var execArg = new TaskExecuteArgs(this);
                    BaseTask delayExecTask = null;
                    try
                    {
                        while (true)
                        {
                            var task = Pop();
                            if (task == null)
                                break;
                            // Fresh args for each task, so an earlier task's failure or delay
                            // never carries over.
                            execArg = new TaskExecuteArgs(this);
                            try
                            {
                                // When a task throws, the exception is logged. Unless the task had
                                // already called SetFail with a delay, the args still read as
                                // success and the task is dropped.
                                task.Execute(execArg);
                            }
                            catch (Exception e)
                            {
                                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync($"[{queueId}] 执行任务“{task.GetTaskDesc()}”时，出现未知异常", e);
                            }
                            // Example: SetFail(msg, 3000) puts the task back at the head, stops
                            // the loop and later arms the timer for 3000 ms. A delay of 0 or -1
                            // simply moves on.
                            if (!execArg.IsSuccess && execArg.DelayExecuteTicks > 0)
                            {
                                //延时执行，返回队列首部
                                PushHead(task);
                                delayExecTask = task;
                                status = 2;
                                break;
                            }
                            // Ends the pass when the list is empty rather than calling Pop once
                            // more.
                            if (!HasTask)//没有任务则退出
                                break;
                        }
                    }
                    finally
                    {
                        // The switch from 1 to the local status succeeds only while this runner
                        // still owns the queue.
                        if (System.Threading.Interlocked.CompareExchange(ref this.status, status, 1) == 1)
                        {
                            if (status == 2)
                            {
                                //延迟执行
                                try
                                {
                                    if (timer == null)
                                    {
                                        timer = new Timer(ExecuteOnTimer);
                                    }
                                    // A period of -1 makes the timer fire once. The due time is
                                    // the failing task's delay, since execArg still refers to that
                                    // task's args.
                                    timer.Change(execArg.DelayExecuteTicks, -1);
                                }
                                catch (Exception e)
                                {
                                    // If the timer cannot be armed, the queue returns to idle and
                                    // the task waits at the head until the next AddTask.
                                    System.Threading.Interlocked.CompareExchange(ref this.status, 0, status);
                                    Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync($"[{queueId}] 延迟执行任务“{delayExecTask?.GetTaskDesc()}”时，出现未知异常", e);
                                }
                            }
                            else
                            {
                                //任务可能有新加入
                                if (HasTask && System.Threading.Interlocked.CompareExchange(ref this.status, 1, 0) == 0)
                                {
                                    // A task added after the loop's last emptiness check saw
                                    // status 1, so AddTask started nothing. Taking status back and
                                    // looping again runs that task instead of leaving it stranded.
                                    hasTask = true;
                                }
                            }
                        }
                    }
                } while (hasTask);
            }
            catch (Exception e)
            {
                // Catches anything outside the per-task handler so the thread-pool task ends with
                // a log entry rather than an unobserved exception.
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync($"[{queueId}] 执行任务列表时，出现未知异常", e);
            }
        }

        private void ExecuteOnTimer(object state)
        {
            // The normal path is status 2 set by a delayed pass. Tasks added during the delay wait
            // behind the delayed one, because AddTask only starts a runner from 0.
            if (System.Threading.Interlocked.CompareExchange(ref this.status, 1, 2) == 2)
            {
                //执行
                Execute();
            }
            else
            {
                //空闲时执行
                if (System.Threading.Interlocked.CompareExchange(ref this.status, 1, 0) == 0)
                {
                    // Reached when status is not 2. It runs only if the queue is idle; while
                    // another runner holds 1, this callback does nothing.
                    Execute();
                }
            }
        }
    }
}
