using System.Collections.Generic;

namespace FenlaTra.Net
{
    /// <summary>
    /// Thread-safe queue that can also take items at its head, used for the send queue of a
    /// connection.
    /// </summary>
    internal class SafeChannel<T>
    {
        private readonly LinkedList<T> items = new LinkedList<T>();

        public int Count
        {
            get
            {
                lock (items)
                    return items.Count;
            }
        }

        public void Push(T value)
        {
            lock (items)
                items.AddLast(value);
        }

        public void PushHead(T value)
        {
            lock (items)
                items.AddFirst(value);
        }

        public bool TryPop(out T value)
        {
            lock (items)
            {
                if (items.Count == 0)
                {
                    value = default(T);
                    return false;
                }
                value = items.First.Value;
                items.RemoveFirst();
                return true;
            }
        }

        /// <summary>
        /// Empties the channel and appends the removed items, in order, to removedList.
        /// </summary>
        public void Clear(List<T> removedList)
        {
            lock (items)
            {
                if (removedList != null)
                    removedList.AddRange(items);
                items.Clear();
            }
        }
    }
}
