/*
 * Runs a batch of queued actions on a bounded set of tasks and blocks the caller until all of them
 * have finished. Actions are pushed first. ExecuteForFinished then starts one task per action, up
 * to the limit, and each task pulls actions from the shared queue under a lock until the queue is
 * empty. The last task to finish wakes the caller. An instance runs once: pushing or executing
 * again afterwards throws.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    public class MultiThreadExecutor
    {
        public MultiThreadExecutor(int maxThreadCount)
        {
            this.maxThreadCount = maxThreadCount;
        }

        /// <summary>
        /// Valid only before ExecuteForFinished has run, which is detected by taskList being set.
        /// </summary>
        public void Push(Action action)
        {
            if (taskList != null)
            {
                throw new Exception("该实例已经执行，无法再添加任务！");
            }
            lock (queueLock)
            {
                queue.AddLast(action);
            }
        }

        /// <summary>
        /// The worker count is min(queued actions, limit): 3 actions with limit 8 start 3 tasks,
        /// and 20 actions start 8 tasks that share the queue. With nothing queued, no task starts
        /// and the method returns at once.
        /// </summary>
        public void ExecuteForFinished()
        {
            var maxThreadCount = queue.Count;
            if (maxThreadCount > this.maxThreadCount)
            {
                maxThreadCount = this.maxThreadCount;
            }
            // CompareExchange installs the task array only if none exists yet, so a second call
            // throws.
            if (Interlocked.CompareExchange(ref taskList, new Task[maxThreadCount], null) != null)
            {
                throw new Exception("该实例已经执行过了，无法再执行！");
            }
            finishedTaskCounter = 0;
            taskCounter = maxThreadCount;
            for (var i = 0; i < taskCounter; i++)
            {
                var task = new Task(OnTaskExecute, i);
                taskList[i] = task;
            }
            for (var i = 0; i < taskCounter; i++)
            {
                taskList[i].Start();

            }
            // The counter check and the Wait share taskListLock with the workers' increment and
            // PulseAll, so a pulse cannot slip in between the check and the wait.
            lock (taskListLock)
            {
                if (finishedTaskCounter < taskCounter)
                {
                    Monitor.Wait(taskListLock);
                }
            }
        }

        /// <summary>
        /// Worker loop: state is the task's slot index. An action that throws is logged, and the
        /// loop moves on to the next action.
        /// </summary>
        private void OnTaskExecute(object state)
        {
            var index = (int)state;
            try
            {
                for (; ; )
                {
                    Action action;
                    lock (queueLock)
                    {
                        if (queue.Count > 0)
                        {
                            action = queue.First.Value;
                            queue.RemoveFirst();
                        }
                        else
                        {
                            action = null;
                        }
                    }
                    if (action == null)
                    {
                        break;
                    }
                    try
                    {
                        action();
                    }
                    catch (Exception ee)
                    {
                        LoggerFactory.GetLogger().ErrorAsync("多任务处理时，出现未知异常。", ee);
                    }
                }
            }
            finally
            {
                // The finally block runs even if the loop fails, so each worker adds to the
                // finished count and the last one releases the caller.
                taskList[index] = null;
                lock (taskListLock)
                {
                    finishedTaskCounter++;
                    if (finishedTaskCounter >= taskCounter)
                    {
                        Monitor.PulseAll(taskListLock);
                    }
                }
            }
        }

        private int maxThreadCount;
        private readonly object queueLock = new object();
        private LinkedList<Action> queue = new LinkedList<Action>();
        private Task[] taskList;
        private int taskCounter;
        private int finishedTaskCounter;
        private readonly object taskListLock = new object();
    }
}
