/*
 * Routes each task to a per-id TaskQueue through a single process-wide instance. The task's
 * GetQueueId picks the queue, ignoring case. A queue is created on first use and then kept in the
 * dictionary. Lookup runs under a reader lock. Creation takes the writer lock and checks again, so
 * threads adding to the same new id end up with one shared queue.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue
{
    /// <summary>
    /// 负责分配任务
    /// </summary>
    public class TaskManager
    {
        private static TaskManager instance = new TaskManager();

        public static TaskManager Instance { get { return instance; } }

        private TaskManager() { }

        /// <summary>
        /// OrdinalIgnoreCase means ids differing only in letter case, such as "P1" and "p1", share
        /// one queue.
        /// </summary>
        private Dictionary<string, TaskQueue> dicQueue = new Dictionary<string, TaskQueue>(StringComparer.OrdinalIgnoreCase);
        private ReaderWriterLock queueLock = new ReaderWriterLock();

        public void AddTask(BaseTask task)
        {
            var queueId = task.GetQueueId();
            // A null or empty queue id throws ArgumentOutOfRangeException.
            if (string.IsNullOrEmpty(queueId))
                throw new ArgumentOutOfRangeException("task");

            TaskQueue queue;
            // A timeout of -1 waits without limit.
            queueLock.AcquireReaderLock(-1);
            try
            {
                dicQueue.TryGetValue(queueId, out queue);
            }
            finally
            {
                queueLock.ReleaseReaderLock();
            }

            if (queue == null)
            {
                queueLock.AcquireWriterLock(-1);
                try
                {
                    // Checked again because another thread may have created the queue between
                    // releasing the reader lock and getting the writer lock.
                    if (!dicQueue.TryGetValue(queueId, out queue))
                    {
                        dicQueue[queueId] = queue = new TaskQueue(queueId);
                    }
                }
                finally
                {
                    queueLock.ReleaseWriterLock();
                }
            }

            // Called outside the lock; TaskQueue does its own locking.
            queue.AddTask(task);
        }
    }
}
