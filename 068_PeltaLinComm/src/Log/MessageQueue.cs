/*
 * Keeps a bounded in-memory history of text messages and notifies registered callbacks of each
 * one. Push drops the oldest entry once maxCount is reached and enqueues under a lock on the
 * queue. It then calls a snapshot of the listeners outside that lock, swallowing any exception a
 * callback throws. The static WriteMessage finds a queue by name through MessageQueueManager and
 * does nothing if that name is unregistered.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Comm.Log
{
    public class MessageQueue
    {
        int maxCount;
        Queue<string> messages;
        List<Action<MessageQueue, string>> listeners = new List<Action<MessageQueue, string>>();
        public MessageQueue(int maxCount)
        {
            this.messages = new Queue<string>();
            this.maxCount = maxCount;
        }
        public void RegisterListener(Action<MessageQueue, string> listener)
        {
            lock (listeners)
            {
                this.listeners.Add(listener);
            }
        }
        public static void WriteMessage(string queueName, string message)
        {
            var queue = MessageQueueManager.GetMessageQueue(queueName);
            if (queue != null)
            {
                queue.Push(message);
            }
        }
        public void Push(string message)
        {
            lock (messages)
            {
                // With maxCount 3 and a, b, c held, pushing d dequeues a, leaving b, c, d.
                if (messages.Count >= this.maxCount)
                {
                    messages.Dequeue();
                }
                messages.Enqueue(message);
            }
            if (listeners.Count > 0)
            {
                Action<MessageQueue, string>[] items;
                lock (this.listeners)
                {
                    // The copy lets RegisterListener add callbacks while this loop runs without
                    // altering the collection being enumerated.
                    items = this.listeners.ToArray();
                }
                foreach (var cur in items)
                {
                    try
                    {
                        cur(this, message);
                    }
                    catch { }
                }
            }
        }
        public string[] GetAllMessages()
        {
            lock (this.messages)
            {
                return this.messages.ToArray();
            }
        }

    }
}
