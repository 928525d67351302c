/*
 * Keeps SQLite connections per thread and per Databases value: a thread gets the same connection
 * for nested calls, and the connection goes back to a shared free list when the last call ends.
 * GetThreadConnection looks first in the calling thread's [ThreadStatic] dictionary, then in
 * freeConnections, and only then opens a new ConnectionItem. InternalLock and InternalUnlock count
 * the nesting in CallTimes. A 500 ms timer disposes free items that have been idle longer than
 * their Timeout. CloseConnections marks every active item for disposal, disposes the free ones,
 * then blocks until DisposeConnection has emptied activeConnections and set disposeAllWaitEvent.
 */
using PeltaLin.Infrastructure.Data.Sqlite;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;

namespace PeltaLin.Domain.Objects
{
    public class ConnectionPool
    {
        /// <summary>
        /// One pooled connection with its nesting count and lifecycle flags. It moves between a
        /// thread's dictionary and freeConnections, and it leaves activeConnections only through
        /// DisposeConnection.
        /// </summary>
        internal class ConnectionItem
        {
            /// <summary>
            /// Each of the three flags makes IsEffectiveConnection return false. CloseConnections
            /// sets waitForDispose, so the next full unlock disposes the item instead of freeing
            /// it.
            /// </summary>
            private bool connDisposed;
            private bool connDisposing;
            private bool waitForDispose;

            internal ConnectionItem(Databases db, string dbFile, int timeout)
            {
                // A non-empty dbFile replaces only the default path for db; the password still
                // comes from db.
                string str = DBConnectionFactory.CreateConnectionString(db, dbFile);
                this.Connection = new PeltaLin.Persistence.ConnectionWrapper(str, "System.Data.SQLite");
                this.Database = db;
                this.CallTimes = 0;
                this.Timeout = timeout;
                this.DBFile = dbFile;
            }

            /// <summary>
            /// Set when the item is bound to a thread; stopped and cleared in FreeConnection.
            /// </summary>
            internal PeltaLin.Persistence.Database.SqlitePerformanceCounter Counter { get; set; }

            /// <summary>
            /// 当前连接池对应的数据库文件路径，从外面设置进来。
            /// </summary>
            public string DBFile { get; internal set; }

            /// <summary>
            /// 当前连接池对应的数据库连接对象
            /// </summary>
            public PeltaLin.Persistence.ConnectionWrapper Connection { get; internal set; }

            /// <summary>
            /// 当前连接池对应的数据库
            /// </summary>
            public Databases Database { get; internal set; }

            /// <summary>
            /// 线程调用次数
            /// </summary>
            public int CallTimes { get; internal set; }

            /// <summary>
            /// 单位：毫秒
            /// </summary>
            public int Timeout { get; internal set; }

            public DateTime LastLockUtcDate { get; internal set; }

            public DateTime LastUnlockUtcDate { get; internal set; }

            internal void SetWaitForDispose()
            {
                this.waitForDispose = true;
            }

            /// <summary>
            /// 判断闲置时间
            /// </summary>
            /// <param name="date"></param>
            /// <returns></returns>
            internal bool IsFreeTimeout(DateTime date)
            {
                // Example: with Timeout 1000, a last unlock at t and a timer tick at t+1200 ms
                // gives 1200 > 1000, so an item with CallTimes 0 is due for disposal. An item with
                // any open call never is.
                return ((date - LastUnlockUtcDate).TotalMilliseconds > Timeout) && CallTimes <= 0;
            }

            public bool IsEffectiveConnection()
            {
                if (connDisposing) return false;
                if (connDisposed) return false;
                if (waitForDispose) return false;
                return true;
            }

            /// <summary>
            /// Each call must be balanced by one InternalUnlock; the item leaves the thread only
            /// when the count drops back to zero.
            /// </summary>
            internal void InternalLock()
            {
                LastLockUtcDate = DateTime.UtcNow;
                CallTimes++;
            }

            internal void InternalUnlock()
            {
                CallTimes--;
                if (CallTimes <= 0)
                {
                    FreeConnection();
                }
            }

            /// <summary>
            /// 提交当前连接至连接池中，如果连接池中已存在则移动至连接池尾部
            /// </summary>
            private void FreeConnection()
            {
                // Stamped before the checks below, so IsFreeTimeout measures idle time from this
                // release.
                LastUnlockUtcDate = DateTime.UtcNow;

                if (this.Counter != null)
                {
                    Counter.Stop();
                }

                // threadConnections is per thread, so the release happens only on a thread whose
                // own dictionary holds this item, normally the thread that obtained it.
                if (ConnectionPool.threadConnections.ContainsValue(this))
                {
                    //从线程存储中移除连接
                    lock (((ICollection)ConnectionPool.activeConnections).SyncRoot)
                    {
                        // The flag is read under the active-list lock, the same lock
                        // CloseConnections holds while setting it, so an item marked there is
                        // disposed here rather than returned to the free list.
                        if (waitForDispose)
                        {
                            DisposeConnection();
                            ConnectionPool.threadConnections.Remove(this.Database);
                            this.Counter = null;
                            return;
                        }
                    }
                    // Other threads and the timer can reach the item only once it is in
                    // freeConnections. It stays in activeConnections.
                    lock (((ICollection)ConnectionPool.freeConnections).SyncRoot)
                    {
                        ConnectionPool.freeConnections.Add(this);
                        ConnectionPool.threadConnections.Remove(this.Database);
                        this.Counter = null;
                    }
                }
            }

            internal void DisposeConnection()
            {
                // Set first, so IsEffectiveConnection already returns false while the wrapper is
                // being disposed.
                connDisposing = true;
                if (this.Connection != null)
                {
                    this.Connection.Dispose();
                    this.Connection = null;
                }

                connDisposed = true;

                lock (((ICollection)ConnectionPool.activeConnections).SyncRoot)
                {
                    ConnectionPool.activeConnections.Remove(this);
                }

                lock (((ICollection)ConnectionPool.freeConnections).SyncRoot)
                {
                    ConnectionPool.freeConnections.Remove(this);
                }
                // CloseConnections blocks on this event; it is set once the last active item is
                // gone.
                if (ConnectionPool.disposeAllWaitEvent != null && ConnectionPool.activeConnections.Count == 0)
                {
                    ConnectionPool.disposeAllWaitEvent.Set();
                }
            }
        }

        /// <summary>
        /// Serialises the pool lookup in GetThreadConnection with CloseConnections, so no item is
        /// taken from the free list or created while connections are being closed.
        /// </summary>
        private static readonly Object asyncState = new object();

        /// <summary>
        /// Dispose All Connections
        /// </summary>
        private static ManualResetEvent disposeAllWaitEvent;

        /// <summary>
        /// 保留连接事件
        /// </summary>
        private static System.Timers.Timer timer;

        /// <summary>
        /// 已释放连接集合
        /// </summary>
        private static List<ConnectionItem> freeConnections = new List<ConnectionItem>();

        /// <summary>
        /// 正在使用的连接
        /// </summary>
        private static List<ConnectionItem> activeConnections = new List<ConnectionItem>();

        /// <summary>
        /// 线程连接集合
        /// </summary>
        [ThreadStatic]
        private static Dictionary<Databases, ConnectionItem> threadConnections;

        /// <summary>
        /// Runs once, before ConnectionPool is first used. The timer raises Elapsed on thread-pool
        /// threads every 500 ms.
        /// </summary>
        static ConnectionPool()
        {
            timer = new System.Timers.Timer();
            timer.Interval = 500;
            timer.Elapsed += Timer_Elapsed;
            timer.Start();
        }

        /// <summary>
        /// Runs on a pool thread, so it sees only the shared lists, never any thread's own
        /// dictionary.
        /// </summary>
        private static void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            var date = DateTime.UtcNow;
            List<ConnectionItem> removeItems = new List<ConnectionItem>();
            lock (((ICollection)freeConnections).SyncRoot)
            {
                // Walking backwards keeps the indices still to be visited valid after a removal.
                for (int i = freeConnections.Count - 1; i >= 0; i--)
                {
                    ConnectionItem item = freeConnections[i];
                    if (item.IsFreeTimeout(date))
                    {
                        freeConnections.Remove(item);
                        removeItems.Add(item);
                    }
                }
            }
            // Disposal happens after the free-list lock is released, because DisposeConnection
            // takes the active-list lock as well.
            foreach (var item in removeItems)
            {
                item.DisposeConnection();
            }
        }

        internal static ConnectionItem GetThreadConnection(Databases db, string dbFile, int timeout)
        {
            // A [ThreadStatic] field starts null on each thread, so the dictionary is created
            // lazily here.
            if (threadConnections == null)
                threadConnections = new Dictionary<Databases, ConnectionItem>();
            ConnectionItem pooledConnection;//捕获引用
            // The thread's own item is reused while it is effective. A missing, null or marked
            // item falls through to the pool.
            if (!threadConnections.TryGetValue(db, out pooledConnection)
                || pooledConnection == null || !pooledConnection.IsEffectiveConnection())
            {
                lock (asyncState)
                {
                    lock (((ICollection)freeConnections).SyncRoot)
                    {
                        // A free item is matched by Databases value only; dbFile is not compared.
                        // The caller's timeout replaces the stored one.
                        var freeItem = freeConnections.FirstOrDefault(o => o.Database == db);
                        if (freeItem != null)
                        {
                            threadConnections[db] = pooledConnection = freeItem;
                            freeItem.Timeout = timeout;
                            freeConnections.Remove(freeItem);
                        }
                        else
                        {
                            threadConnections[db] = pooledConnection = new ConnectionItem(db, dbFile, timeout);
                        }
                    }
                    lock (((ICollection)activeConnections).SyncRoot)
                    {
                        // Free items that are reused were never removed from activeConnections, so
                        // this check keeps them from being added twice.
                        if (!activeConnections.Contains(pooledConnection))
                        {
                            activeConnections.Add(pooledConnection);
                        }
                    }
                }
                // A fresh counter for each binding to a thread; FreeConnection stops it.
                var item = new PeltaLin.Persistence.Database.SqlitePerformanceCounter(PeltaLin.Persistence.Database.SqlitePerformanceType.ConnectionDuration, true);
                pooledConnection.Counter = item;
            }

            //重置计时
            pooledConnection.InternalLock();

            //使用线程字典保存当前线程中的数据库连接
            return pooledConnection;
        }

        //Close ConnectionPool
        public static void CloseConnections(Databases db, Action afterAction)
        {
            // db is not read: every pooled connection, whatever its database, is marked or
            // disposed. The whole call runs under asyncState, including the wait and afterAction.
            lock (asyncState)
            {
                ConnectionItem freeItem;
                lock (((ICollection)activeConnections).SyncRoot)
                {
                    foreach (var item in activeConnections)
                    {
                        // Marked items stop counting as effective, so GetThreadConnection no
                        // longer reuses them, and FreeConnection disposes a marked item instead of
                        // freeing it.
                        item.SetWaitForDispose();
                    }
                }
                // The loop ends because DisposeConnection removes each item from freeConnections.
                while ((freeItem = freeConnections.FirstOrDefault()) != null)
                {
                    freeItem.DisposeConnection();
                }

                //如果至此还有活动线程，则必须要等到所有活动线程中的连接全部结束后才能返回。
                ManualResetEvent waitEvent = null;
                lock (((ICollection)activeConnections).SyncRoot)
                {
                    if (activeConnections.Count > 0)
                    {
                        // Stored in the static field so that DisposeConnection, on whichever
                        // thread releases the last item, can set it.
                        disposeAllWaitEvent = waitEvent = new ManualResetEvent(false);
                    }
                }
                if (waitEvent != null)
                {
                    waitEvent.WaitOne();
                }

                // Forces a collection and waits for pending finalizers before afterAction runs.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                if (afterAction != null)
                {
                    afterAction();
                }
            }
        }
    }
}
