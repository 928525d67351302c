/*
 * Queue of T kept as a doubly linked list whose tail points at the shared sentinel EndItem. It is
 * changed without locks by compare-and-swap on node Next fields. A thread claims a node by
 * swapping its Next to null, and threads that find null retry after Thread.Sleep(0), so a null
 * Next acts as a short per-node lock. TryLock parks the list by detaching its nodes into lockFirst
 * and lockLast. That leaves first and last with null Next, so Push, PushHead, TryPop and Clear
 * spin until ChannelEnumerator.Dispose calls Unlock. Each takes that exclusive lock to walk or
 * edit the items.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace PeltaLin.Core.SmHelpers
{
    /// <summary>
    /// 线程安全的先进先出列表
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class SafeChannel<T>
    {
        #region - class memberss -

        /// <summary>
        /// Empty means first and last are both null. Otherwise first..last are linked by Next and
        /// last.Next is EndItem. While an empty channel is locked, both point at EndItem.
        /// </summary>
        private LinkItem first, last, EndItem;
        /// <summary>
        /// Changed only by Interlocked increments and decrements, except in Clear, which sets it to
        /// 0.
        /// </summary>
        private int count;

        /// <summary>
        /// Copies of the detached nodes while a lock is held. Both are null when unlocked and also
        /// when an empty channel is locked.
        /// </summary>
        internal LinkItem lockFirst;
        internal LinkItem lockLast;

        #endregion

        #region - class methods -

        public SafeChannel()
        {
            EndItem = new LinkItem();
        }

        public void Clear()
        {
            Clear(null);
        }
        /// <summary>
        /// Claims first.Next and, when the list has more than one node, last.Next as well, which
        /// stops Push from appending. If the second claim fails, the first is undone and the whole
        /// attempt retried. When removedList is given, the dropped values are added in queue order.
        /// </summary>
        public void Clear(List<T> removedList)
        {
            bool ok;
            do
            {
                ok = false;
                var fi = first;
                if (fi != null)
                {
                    bool hasRemoved = false;
                    var fi_ = fi.Next;
                    if (fi_ != null && Interlocked.CompareExchange(ref fi.Next, null, fi_) == fi_)
                    {
                        hasRemoved = fi_ == EndItem;
                        if (!hasRemoved)
                        {
                            var last_ = last;
                            if (last_ != null && Interlocked.CompareExchange(ref last_.Next, null, EndItem) == EndItem)
                            {
                                hasRemoved = true;
                            }
                            else
                            {
                                Interlocked.CompareExchange(ref fi.Next, fi_, null);
                            }
                        }
                    }
                    if (hasRemoved)
                    {
                        count = 0;
                        first = last = null;
                        if (removedList != null)
                        {
                            removedList.Add(fi.Value);
                            if (fi_ != EndItem)
                            {
                                removedList.Add(fi_.Value);
                                // Stops at the old last node, whose Next was swapped to null
                                // above.
                                while (fi_.Next != null)
                                {
                                    fi_ = fi_.Next;
                                    removedList.Add(fi_.Value);
                                }
                            }
                        }
                    }
                    else
                    {
                        ok = true;
                        Thread.Sleep(0);
                    }
                }
            } while (ok);
        }


        /// <summary>
        /// Instead of linking a new head, copies first's value into a new node placed right after
        /// first and writes value into first, so the first reference itself never changes.
        /// </summary>
        public void PushHead(T value)
        {
            LinkItem li = new LinkItem();
            bool ok;
            do
            {
                ok = false;
                var fi = first;
                if (fi == null)
                {
                    li.Value = value;
                    li.Prev = null;
                    li.Next = EndItem;
                    // On an empty channel, winning the swap of last from null makes this thread
                    // the one that creates the list.
                    if (Interlocked.CompareExchange(ref last, li, null) == null)
                    {
                        first = li;
                        Interlocked.Increment(ref count);
                    }
                    else
                    {
                        ok = true;
                        Thread.Sleep(0);
                    }
                }
                else
                {
                    var fi_ = fi.Next;
                    if (fi_ != null && Interlocked.CompareExchange(ref fi.Next, null, fi_) == fi_)
                    {
                        li.Value = fi.Value;
                        li.Prev = fi;
                        li.Next = fi_;
                        // If first was the only node, the copy becomes the tail.
                        if (fi_ == EndItem) Interlocked.CompareExchange(ref last, li, fi);
                        fi.Value = value;
                        // Setting Next here releases the claim taken on fi.Next.
                        fi.Next = li;
                        Interlocked.Increment(ref count);
                    }
                    else
                    {
                        ok = true;
                        Thread.Sleep(0);
                    }
                }
            } while (ok);
        }

        /// <summary>
        /// Links the node after last by swapping last.Next from EndItem, then advances last. Until
        /// last moves, other pushers see a non-sentinel Next and retry.
        /// </summary>
        public void Push(T value)
        {
            LinkItem li = new LinkItem();
            li.Value = value;
            li.Next = EndItem;
            bool ok;
            do
            {
                ok = false;
                var li_ = last;
                if (li_ == null)
                {
                    if (Interlocked.CompareExchange(ref last, li, null) == null)
                    {
                        // Between setting last and setting first, a concurrent TryPop still sees
                        // first as null and reports the channel empty.
                        first = li;
                        Interlocked.Increment(ref count);
                    }
                    else
                    {
                        ok = true;
                        Thread.Sleep(0);
                    }
                }
                else
                {
                    li.Prev = li_;
                    if (Interlocked.CompareExchange(ref li_.Next, li, EndItem) == EndItem)
                    {
                        Interlocked.CompareExchange(ref last, li, li_);
                        Interlocked.Increment(ref count);
                    }
                    else
                    {
                        ok = true;
                        Thread.Sleep(0);
                    }
                }
            } while (ok);
        }

        /// <summary>
        /// Returns false only when first is null; a claimed node makes it retry. The removed node's
        /// Next stays null, so a thread holding a stale reference to it fails its swap and starts
        /// over with the new first.
        /// </summary>
        public bool TryPop(out T value)
        {
            bool ok;
            do
            {
                ok = false;
                var fi = first;
                if (fi != null)
                {
                    var fi_ = fi.Next;
                    if (fi_ != null && Interlocked.CompareExchange(ref fi.Next, null, fi_) == fi_)
                    {
                        Interlocked.Decrement(ref count);
                        // Taking the node whose Next was EndItem empties the channel.
                        if (fi_ == EndItem) last = first = null;
                        else
                        {
                            fi_.Prev = null;
                            first = fi_;
                        }
                        value = fi.Value;
                        return true;
                    }

                    ok = true;
                    Thread.Sleep(0);
                }
            } while (ok);
            value = default(T);
            return false;
        }

        /// <summary>
        /// On an empty channel this returns default(T), which cannot be told apart from a stored
        /// default value.
        /// </summary>
        public T Pop()
        {
            T value;
            TryPop(out value);
            return value;
        }

        #region - 独占枚举 -

        /// <summary>
        /// 遍历
        /// </summary>
        /// <param name="eachCallback"></param>
        /// <param name="state"></param>
        /// <returns>false：为照常退出遍历</returns>
        public bool Each(ChannelEachCallback<T> eachCallback, object state)
        {
            var success = false;
            // Lock waits with no timeout. The using block runs Dispose, and so Unlock, even when
            // the callback throws.
            using (var em = Lock())
            {
                while (em.MoveNext())
                {
                    eachCallback(em as IEachItem<T>, state);
                    if (em.IsBreak) break;
                }
            }
            return success;
        }

        ChannelEnumerator<T> Lock()
        {
            return Lock(-1);
        }
        /// <summary>
        /// timeout is in DateTime ticks (10,000,000 per second), and a negative value waits without
        /// limit. The first 10 failed attempts only yield the thread, later ones sleep 100 ms each,
        /// and passing the deadline throws.
        /// </summary>
        ChannelEnumerator<T> Lock(long timeout)
        {
            long tm = timeout < 0 ? long.MaxValue : DateTime.Now.Ticks + timeout;
            ChannelEnumerator<T> m;
            int c = 0;
            while ((m = TryLock()) == null)
            {
                if (DateTime.Now.Ticks > tm) throw new Exception("锁定管道超时！");
                if (c < 10)
                {
                    ++c;
                    Thread.Sleep(0);
                }
                else Thread.Sleep(100);
            }
            return m;
        }
        ChannelEnumerator<T> TryLock()
        {
            // Returns null when a lock is already held, either through the copied chain or through
            // the sentinel that marks a locked empty channel.
            if (!(lockFirst == null && lockLast == null) || first == EndItem) return null;
            bool ok;
            do
            {
                ok = false;
                var fi = first;
                if (fi != null)
                {
                    var fi_ = fi.Next;
                    if (fi_ != null && Interlocked.CompareExchange(ref fi.Next, null, fi_) == fi_)
                    {
                        // The old first node keeps Next null and loses its value, and a fresh node
                        // takes its place at the head of the detached chain.
                        lockFirst = new LinkItem();
                        lockFirst.Value = first.Value;
                        lockFirst.Next = fi_;
                        if (fi_ != EndItem) fi_.Prev = lockFirst;
                        first.Value = default(T);
                        bool ok2;//ok and ok2 will in one time can not be true!
                        if (fi_ == EndItem) { lockFirst.Next = null; lockLast = lockFirst; }
                        else do
                        {
                            ok2 = false;
                            fi = last;
                            // Claiming last.Next from EndItem stops pushers. The old last node is
                            // then replaced by a fresh copy linked after its predecessor.
                            if (Interlocked.CompareExchange(ref fi.Next, null, EndItem) == EndItem)
                            {
                                lockLast = new LinkItem();
                                lockLast.Value = fi.Value;
                                lockLast.Prev = last.Prev;
                                lockLast.Prev.Next = lockLast;
                                last.Prev = null;
                                last.Value = default(T);
                            }
                            else
                            {
                                ok2 = true;
                                Thread.Sleep(0);//加快锁的停止了的执行速度恢复
                            }
                        } while (ok2);
                    }
                    else
                    {
                        if (!(lockFirst == null && lockLast == null) || first == EndItem) return null;
                        ok = true;
                        Thread.Sleep(0);
                    }
                }
                else
                {
                    // For an empty channel, both first and last are set to EndItem, whose own Next
                    // is null, so pushes and pops retry until Unlock restores null.
                    if (Interlocked.CompareExchange(ref last, EndItem, null) == null) first = EndItem;
                    else
                    {
                        ok = true;
                        Thread.Sleep(0);
                    }
                }
            } while (ok);

            return new ChannelEnumerator<T>(this);
        }
        #endregion

        #region 非线程聚合调用时部分

        public int Count
        {
            get { return count; }
        }
        /// <summary>
        /// Reattaches the detached chain as the live list and gives the new tail EndItem as Next.
        /// With an empty chain, first and last go back to null.
        /// </summary>
        internal void Unlock()
        {
            if (this.lockLast != null) this.lockLast.Next = this.EndItem;
            this.last = this.lockLast;
            this.lockLast = null;
            this.first = this.lockFirst;
            this.lockFirst = null;
            return;
        }

        #endregion

        #endregion

        #region - class -

        internal class LinkItem
        {
            public T Value;
            public LinkItem Prev;
            public LinkItem Next;
        }

        #endregion
    }
}
