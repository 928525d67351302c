/*
 * Keeps a process-wide name-to-queue registry guarded by a reader-writer lock, so lookups can run
 * concurrently while registration is exclusive. A queue must be registered with RegisterQueue
 * before writes reach it; both writers silently drop text for unknown names. Each applies
 * string.Format only when arguments are supplied, so an argument-free message containing braces
 * passes through unchanged. WriteMonitorMessage targets the "Monitor" queue and prefixes a local
 * timestamp.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Comm.Log
{
    public static class MessageQueueManager
    {
        public const String NAME_Monitor = "Monitor";
        private static Dictionary<String, MessageQueue> queues = new Dictionary<string, MessageQueue>();
        static System.Threading.ReaderWriterLock lockObj = new System.Threading.ReaderWriterLock();

        public static MessageQueue RegisterQueue(String name, int maxCount = 100)
        {
            // A timeout of -1 waits indefinitely for the lock.
            lockObj.AcquireWriterLock(-1);
            MessageQueue queue;
            try
            {
                // Registering an existing name returns that queue; its original maxCount stays and
                // the new one is ignored.
                if (!queues.TryGetValue(name, out queue))
                {
                    queues[name] = queue = new MessageQueue(maxCount);
                }
            }
            finally
            {
                lockObj.ReleaseWriterLock();
            }
            return queue;
        }

        public static MessageQueue GetMessageQueue(String name)
        {
            lockObj.AcquireReaderLock(-1);
            try
            {
                MessageQueue queue;
                if(queues.TryGetValue(name,out queue))
                {
                    return queue;
                }
                return null;
            }
            finally
            {
                lockObj.ReleaseReaderLock();
            }
        }

        public static void WriteMessage(String queueName, String message, params Object[] messageArgs)
        {
            var queue = GetMessageQueue(queueName);
            if (queue != null)
            {
                if (messageArgs != null && messageArgs.Length > 0)
                    message = string.Format(message, messageArgs);
                queue.Push(message);
            }
        }


        /// <summary>
        /// 写日志
        /// </summary>
        public static void WriteMonitorMessage(string message, params object[] messageArgs)
        {
            var queue = GetMessageQueue(NAME_Monitor);
            if (queue != null)
            {
                if (messageArgs != null && messageArgs.Length > 0)
                    message = string.Format(message, messageArgs);
                // The prefix is month-day, then 24-hour time to milliseconds, followed by " > ".
                String s = DateTime.Now.ToString("MM-dd HH:mm:ss.fff") + " > " + message;
                queue.Push(s);
            }
        }
    }
}
