/*
 * Walks and edits the detached chain of nodes that SafeChannel.TryLock builds in lockFirst and
 * lockLast while the channel is locked, and releases the lock through SafeChannel.Unlock on
 * Dispose. It is its own IEnumerable, so foreach works, and it is also the IEachItem handed to
 * Each callbacks. Its Remove and Insert calls rewrite lockFirst and lockLast directly.
 */
using System;
using System.Collections;

namespace PeltaLin.Core.SmHelpers
{
    internal class ChannelEnumerator<T> : IEnumerator, IEnumerable, IDisposable, IEachItem<T>
    {
        #region - class memebers -

        private SafeChannel<T> channel;
        private SafeChannel<T>.LinkItem current;
        private bool isBreak;

        #endregion

        #region - class methods -

        internal ChannelEnumerator(SafeChannel<T> channel)
        {
            this.channel = channel;
        }

        /// <summary>
        /// The first call starts at lockFirst and later calls follow Next, so a node added by
        /// InsertNext is visited next.
        /// </summary>
        public bool MoveNext()
        {
            if (current == null) current = channel.lockFirst;
            else current = current.Next;
            return current != null;
        }

        public void Reset()
        {
            current = channel.lockFirst;
        }

        public object Current
        {
            get
            {
                return current == null ? null : (object)current.Value;
            }
        }

        public bool IsBreak
        {
            get { return isBreak; }
        }

        public IEnumerator GetEnumerator()
        {
            return this;
        }

        #region IDisposable 成员

        /// <summary>
        /// channel is cleared before Unlock, so a second Dispose does not unlock again.
        /// </summary>
        public void Dispose()
        {
            if (channel != null)
            {
                var ac = channel;
                channel = null;
                ac.Unlock();
            }
        }
        #endregion
        #endregion
        #region IEachItem<T> 成员
        #region 非锁操作
        T IEachItem<T>.Current
        {
            get
            {
                return current == null ? (default(T)) : current.Value;
            }
        }
        #endregion
        #region 锁操作
        /// <summary>
        /// Unlinks current from its neighbours but leaves current.Next as it was, so the following
        /// MoveNext still continues to the node after it.
        /// </summary>
        void IEachItem<T>.Remove()
        {
            if (current != null)
            {
                if (current.Prev != null) current.Prev.Next = current.Next;
                else channel.lockFirst = current.Next;
                if (current.Next != null) current.Next.Prev = current.Prev;
                else channel.lockLast = current.Prev;
            }
        }
        /// <summary>
        /// The new node goes behind the cursor, so this walk does not visit it.
        /// </summary>
        void IEachItem<T>.InsertPrev(T value)
        {
            if (current != null)
            {
                SafeChannel<T>.LinkItem li = new SafeChannel<T>.LinkItem();
                li.Value = value;
                li.Next = current;
                li.Prev = current.Prev;
                if (current.Prev != null) current.Prev.Next = li;
                else channel.lockFirst = li;
                current.Prev = li;
            }
        }
        void IEachItem<T>.InsertNext(T value)
        {
            if (current != null)
            {
                SafeChannel<T>.LinkItem li = new SafeChannel<T>.LinkItem();
                li.Value = value;
                li.Next = current.Next;
                li.Prev = current;
                if (current.Next != null) current.Next.Prev = li;
                else channel.lockLast = li;
                current.Next = li;
            }
        }
        /// <summary>
        /// Only sets a flag; Each checks IsBreak after the callback returns.
        /// </summary>
        void IEachItem<T>.BreakLoop()
        {
            isBreak = true;
        }
        #endregion
        #endregion
    }
}
