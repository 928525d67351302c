/*
 * Runs the tasks of one queue id one at a time, in order, on a thread-pool worker. A status field
 * moves between 0 idle, 1 running and 2 waiting for a timer. Every change goes through
 * Interlocked.CompareExchange, so only one Execute loop drains the list at a time. A task that
 * fails with a positive delay is put back at the head, and the queue waits on a one-shot timer
 * that restarts draining when it fires.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue
{
    /// <summary>
    /// 任务队列
    /// </summary>
    internal class TaskQueue : ITaskQueue
    {
        private string queueId;
        private LinkedList<BaseTask> queue = new LinkedList<BaseTask>();
        /// <summary>
        /// 0 空闲, 1 执行, 2 计时等待执行
        /// </summary>
        private int status = 0;
        private Timer timer;

        public TaskQueue(string queueId)
        {
            this.queueId = queueId;
        }

        public string QueueId { get { return queueId; } }

        public void AddTask(BaseTask task)
        {
            Push(task);
            // Only the caller that moves the status from idle to running starts a worker.
            // Otherwise the running worker, or the timer, picks up the new task.
            if (Interlocked.CompareExchange(ref status, 1, 0) == 0)
            {
                try { Task.Factory.StartNew(Execute); }
                catch (Exception ex)
                {
                    // If the worker could not be started, the status returns to idle so the next
                    // AddTask can try again.
                    Interlocked.CompareExchange(ref status, 0, 1);
                    LoggerFactory.GetLogger().Error(
                        string.Format("[{0}] 启动任务“{1}”时，出现未知异常。", queueId, task.GetTaskDesc()), ex);
                }
            }
        }
        private bool HasTask { get { lock (queue) return queue.Count > 0; } }
        public int AvailableTaskCount { get { lock (queue) return queue.Count; } }
        private void Push(BaseTask task)
        {
            lock (queue) queue.AddLast(task);
        }
        private void PushHead(BaseTask task)
        {
            lock (queue) queue.AddFirst(task);
        }
        private BaseTask Pop()
        {
            lock (queue)
                if (queue.Count > 0)
                {
                    BaseTask task = queue.First.Value;
                    queue.RemoveFirst();
                    return task;
                }
            return null;
        }
        private void Execute()
        {
            try
            {
                bool toExec;
                do
                {
                    toExec = false;
                    int statusToChg = 0;
                    // One args object is shared by every task in this drain pass, so a task that
                    // does not reset it sees the previous task's result.
                    TaskExecuteArgs args = new TaskExecuteArgs(this);
                    BaseTask delayTask = null;
                    try
                    {
                        while (true)
                        {
                            BaseTask task = Pop();
                            if (task == null) break;
                            try { task.Execute(args); }
                            catch (Exception ex)
                            {
                                LoggerFactory.GetLogger().ErrorAsync(
                                    string.Format("[{0}] 执行任务“{1}”时，出现未知异常", queueId, task.GetTaskDesc()), ex);
                            }
                            if (!args.IsSuccess && args.DelayExecuteTicks > 0)
                            {
                                // The failed task goes back to the front, so it is retried before
                                // later tasks and their order is kept.
                                PushHead(task);
                                delayTask = task;
                                statusToChg = 2;
                                break;
                            }
                            if (!HasTask) break;
                        }
                    }
                    finally
                    {
                        // Moves from running to idle (0) or timer wait (2) only if the status is
                        // still 1.
                        if (Interlocked.CompareExchange(ref status, statusToChg, 1) == 1)
                        {
                            // With status 2 the timer is armed. With status 0, a task pushed after
                            // the last HasTask check may have seen status 1 and started no worker,
                            // so the else branch checks again and takes over the loop to run it.
                            if (statusToChg == 2)
                            {
                                try
                                {
                                    if (timer == null)
                                        timer = new Timer(new TimerCallback(ExecuteOnTimer));
                                    // The due time is the delay in milliseconds, and a period of
                                    // -1 makes the timer fire once. For example, a delay of 3000
                                    // retries the head task about 3 seconds later.
                                    timer.Change(args.DelayExecuteTicks, -1);
                                }
                                catch (Exception ex)
                                {
                                    Interlocked.CompareExchange(ref status, 0, statusToChg);
                                    LoggerFactory.GetLogger().ErrorAsync(
                                        string.Format("[{0}] 延迟执行任务“{1}”时，出现未知异常", queueId, delayTask?.GetTaskDesc())
                                        , ex);
                                }
                            }
                            else if (HasTask && Interlocked.CompareExchange(ref status, 1, 0) == 0)
                                toExec = true;
                        }
                    }
                }
                while (toExec);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(
                    string.Format("[{0}] 执行任务列表时，出现未知异常", queueId), ex);
            }
        }
        private void ExecuteOnTimer(object state)
        {
            // Resumes from timer wait, or from idle, and runs the drain on the timer's thread.
            if (Interlocked.CompareExchange(ref status, 1, 2) == 2 ||
                Interlocked.CompareExchange(ref status, 1, 0) == 0)
                Execute();
        }
    }
}
