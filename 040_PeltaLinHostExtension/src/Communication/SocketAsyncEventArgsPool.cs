/*
 * Keeps a last-in, first-out stack of SocketAsyncEventArgs objects for reuse. Push and Pop take a
 * lock on the stack, so several threads can share one pool. The constructor's capacity only
 * presizes the stack and does not limit how many items it can hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;

namespace PeltaLin.HostExtension.Communication
{
    /**
     * @brief Represents a collection of reusable SocketAsyncEventArgs objects. 
     * 不建议使用对象池. Donn't use pool.因为存在很多异常的socket.
     */
    public class SocketAsyncEventArgsPool
    {
        Stack<SocketAsyncEventArgs> m_pool;

        public SocketAsyncEventArgsPool(int capacity)
        {
            m_pool = new Stack<SocketAsyncEventArgs>(capacity);
        }

        /**
         * @brief Add a SocketAsyncEventArg instance to the pool.
         * 
         * @param item The SocketAsyncEventArgs instance to add to the pool. 
         */
        public void Push(SocketAsyncEventArgs item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("Items added to a SocketAsyncEventArgsPool cannot be null");
            }

            lock (m_pool)
            {
                m_pool.Push(item);
            }
        }

        /**
         * @brief Removes a SocketAsyncEventArgs instance from the pool
         * and returns the object removed from the pool.
         * 
         * @return SocketAsyncEventArgs removed from the pool.
         */
        public SocketAsyncEventArgs Pop()
        {
            lock (m_pool)
            {
                // Stack<T>.Pop throws InvalidOperationException when the pool is empty, so callers
                // must check Count first or handle that exception.
                return m_pool.Pop();
            }
        }

        /**
         * @brief The number of SocketAsyncEventArgs instances in the pool.
         */
        public Int32 Count
        {
            // Reads the count without taking the lock, so the value is a snapshot that a
            // concurrent Push or Pop can change right away.
            get { return m_pool.Count; }
        }
    }
}
