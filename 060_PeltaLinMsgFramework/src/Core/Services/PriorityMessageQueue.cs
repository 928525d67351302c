/*
 * Keeps items in one FIFO queue per priority, held in a SortedList whose key order comes from
 * DescendingIntComparer; TryDequeue walks that order and takes the head of the first non-empty
 * queue, and both methods share one lock.
 */
using System.Collections.Generic;

namespace PeltaLin.MsgFramework.Core.Services
{
    internal class PriorityMessageQueue<T>
    {
        private readonly SortedList<int, Queue<T>> _buckets = new SortedList<int, Queue<T>>(new DescendingIntComparer());
        private readonly object _lock = new object();

        public void Enqueue(T item, int priority)
        {
            lock (_lock)
            {
                // Items with equal priority share one queue, so they leave in the order they were
                // enqueued.
                if (!_buckets.TryGetValue(priority, out var queue))
                {
                    queue = new Queue<T>();
                    _buckets.Add(priority, queue);
                }
                queue.Enqueue(item);
            }
        }

        public bool TryDequeue(out T item)
        {
            lock (_lock)
            {
                // Emptied queues are never removed from the list, so the scan passes over them.
                for (int i = 0; i < _buckets.Count; i++)
                {
                    var queue = _buckets.Values[i];
                    if (queue.Count > 0)
                    {
                        item = queue.Dequeue();
                        return true;
                    }
                }

                item = default(T);
                return false;
            }
        }
    }
}
