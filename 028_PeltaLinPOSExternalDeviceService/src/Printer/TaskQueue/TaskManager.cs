/*
 * Singleton that routes each task to a TaskQueue chosen by the task's queue id. Queues are created
 * on first use and kept, and ids are compared case-insensitively.
 */
using System;
using System.Collections.Generic;
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue
{
    public class TaskManager
    {
        private static TaskManager instance = new TaskManager();
        private Dictionary<string, TaskQueue> dicQueue = new Dictionary<string, TaskQueue>(StringComparer.OrdinalIgnoreCase);
        private System.Threading.ReaderWriterLock queueLock = new System.Threading.ReaderWriterLock();

        private TaskManager()
        {
        }

        /// <summary>
        /// 单例
        /// </summary>
        public static TaskManager Instance { get { return instance; } }
        /// <summary>
        /// 添加到执行队列
        /// </summary>
        public void AddTask(BaseTask task)
        {
            string queueId = task.GetQueueId();
            if (string.IsNullOrEmpty(queueId))
                throw new ArgumentOutOfRangeException("task");

            // The -1 timeout waits without limit. A read lock covers the common lookup. On a miss
            // the write lock is taken and the dictionary is checked again, so two callers racing
            // on a new id end up with one queue.
            queueLock.AcquireReaderLock(-1);
            TaskQueue queue;
            try { dicQueue.TryGetValue(queueId, out queue); }
            finally { queueLock.ReleaseReaderLock(); }
            if (queue == null)
            {
                queueLock.AcquireWriterLock(-1);
                try
                {
                    if (!dicQueue.TryGetValue(queueId, out queue))
                        dicQueue[queueId] = queue = new TaskQueue(queueId);
                }
                finally { queueLock.ReleaseWriterLock(); }
            }
            queue.AddTask(task);
        }
    }
}
