/*
 * Serializes work on one user's host-side records by pairing an in-process monitor lock with
 * checks and writes against host metadata rows. Subclasses supply the lock key, whether a meta
 * needs locking, the metadata table name, the row uid and a conflict check. The base class
 * combines them in TryLockMeta or TryLockMetas and releases through UnlockMeta or UnlockMetas. In
 * blocking mode the monitor stays held from a successful try until the matching unlock, so both
 * calls must run on the same thread. In non-blocking mode the monitor is held only while the check
 * and the metadata sync run in one transaction, and release removes the metadata lock for the row
 * uids instead.
 */
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.HostExtension.DataServices
{
    abstract class Lockset<T> : BaseDataService where T : Meta
    {
        /// <summary>
        /// If the monitor is not entered within this time, only an error log is written; the wait
        /// then goes on without a limit, so this constant does not bound how long a caller blocks.
        /// </summary>
        private const int LockWaitTimeoutMs = 15000;
        /// <summary>
        /// Acquisitions that take at least this long are logged as slow, even when they succeed
        /// within the timeout.
        /// </summary>
        private const int LockSlowLogMs = 3000;

        /// <summary>
        /// Used to open the host connection, to scope every metadata query and, in the
        /// pending-order subclass, as part of the lock key.
        /// </summary>
        protected int userId;

        public Lockset(int userId,bool isBlock = true)
        {
            this.userId = userId;
            this.isBlock = isBlock;
        }

        protected abstract object GetLockKey(T t);
        public abstract bool isNeedLock(T t);
        public abstract string getHostMetaTableName();
        public abstract long getHostMetaRowUid(T t);
        public abstract bool CheckMetaNotSync(ISQLExecutor conn, T t, out ActionResponse res);

        /// <summary>
        /// Fixed at construction. It decides whether CheckMeta writes host metadata and whether
        /// release goes through Monitor.Exit or through RemoveOneLocks.
        /// </summary>
        protected bool isBlock = true;

        /// <summary>
        /// Gets the lock object for this meta's key from BusiLocker and enters its monitor. If the
        /// first 15 s wait fails, the method logs a timeout and then enters again with no limit.
        /// The total wait is measured from the first attempt, so a call that waited 16 s produces
        /// both a timeout log and a slow log of about 16000 ms. The returned LockObj is what
        /// callers later pass back to Unlock.
        /// </summary>
        protected virtual object Lock(T t)
        {
            LockObj localLock = BusiLocker.Instance.getLockObj(GetLockKey(t));

            DateTime start = DateTime.Now;
            if (!System.Threading.Monitor.TryEnter(localLock, LockWaitTimeoutMs))
            {
                int waitedMs = (int)((DateTime.Now - start).TotalMilliseconds);
                LoggerFactory.GetLogger().ErrorFormat("[获取锁超时] waitedMs:{0}, lockKey:{1}, meta:{2}", waitedMs, GetLockKey(t), BuildLockLog(t));
                System.Threading.Monitor.Enter(localLock);
            }
            int waitedMs_ = (int)((DateTime.Now - start).TotalMilliseconds);
            if (waitedMs_ >= LockSlowLogMs)
            {
                LoggerFactory.GetLogger().ErrorFormat("[获取锁较慢] waitedMs:{0}, lockKey:{1}, meta:{2}", waitedMs_, GetLockKey(t), BuildLockLog(t));
            }
            return localLock;
        }
        /// <summary>
        /// Drops metas that need no lock, then sorts the rest by row uid and lock-key text. Callers
        /// locking overlapping sets therefore take the monitors in the same order and cannot wait
        /// on each other in a cycle; for example, uids 9 and 4 are always locked 4 first. If any
        /// acquisition throws, the monitors already taken are released in reverse before the
        /// exception is rethrown.
        /// </summary>
        protected virtual List<object> Locks(IEnumerable<T> ts)
        {
            List<T> metas = ts.Where(i => isNeedLock(i)).OrderBy(i => getHostMetaRowUid(i)).ThenBy(i => GetLockKey(i).ToString()).ToList();
            List<object> localLocks = new List<object>();
            try
            {
                foreach (T meta in metas)
                {
                    var localLock = Lock(meta);
                    localLocks.Add(localLock);
                }
                return localLocks;
            }
            catch
            {
                Unlocks(localLocks);
                throw;
            }
        }

        /// <summary>
        /// Leaves the monitor before handing the object back to BusiLocker. It must run on the
        /// thread that entered the monitor, because Monitor.Exit throws
        /// SynchronizationLockException otherwise.
        /// </summary>
        protected virtual void Unlock(object lockKey)
        {
            System.Threading.Monitor.Exit(lockKey);
            BusiLocker.Instance.exitLockObj(lockKey as LockObj);
        }

        /// <summary>
        /// Releases in the opposite order to acquisition.
        /// </summary>
        protected virtual void Unlocks(IEnumerable<object> lockKeys)
        {
            foreach (object lockKey in lockKeys.Reverse())
            {
                Unlock(lockKey);
            }
        }

        /// <summary>
        /// Returns at once for a meta that never needed a lock, so the string.Empty key that
        /// TryLockMeta hands out for such metas never reaches Monitor.Exit. In non-blocking mode
        /// the key is ignored and the row's metadata lock is removed through RemoveOneLocks
        /// instead.
        /// </summary>
        public virtual void UnlockMeta(T t, object lockKey)
        {
            if (!isNeedLock(t)) { return; }
            if (isBlock)
            {
                Unlock(lockKey);
            }
            else
            {
                List<T> metas = new List<T>();
                metas.Add(t);
                RemoveOneLocks(metas);
            }
        }

        /// <summary>
        /// Returns without touching lockKeys when no meta needs locking. In blocking mode every key
        /// is exited in the order given; otherwise the row uids of the filtered metas go to
        /// RemoveOneLocks.
        /// </summary>
        public virtual void UnlockMetas(IEnumerable<T> ts, IEnumerable<object> lockKeys)
        {
            ts = ts.Where(t => isNeedLock(t));
            if (!ts.Any()) { return; }
            if (isBlock)
            {
                foreach (object lockKey in lockKeys)
                {
                    Unlock(lockKey);
                }
            }
            else
            {
                RemoveOneLocks(ts);
            }
        }

        /// <summary>
        /// Opens its own host connection and makes a single RemoveOneLock call for the row uids of
        /// all metas that need locking. It filters again so that callers passing unfiltered lists
        /// are covered, and sends nothing when no uids remain.
        /// </summary>
        protected void RemoveOneLocks(IEnumerable<T> ts)
        {
            string tableName = getHostMetaTableName();
            HostMetadataService hostMetadataService = new HostMetadataService();
            using (ConnectionWrapper conn = CreateHostConn(userId))
            {
                IEnumerable<long> rowUids = ts.Where(i => isNeedLock(i)).Select(i => getHostMetaRowUid(i));
                if (rowUids.Count() > 0)
                {
                    hostMetadataService.RemoveOneLock(conn, userId, tableName, rowUids);
                }
            }
        }

        /// <summary>
        /// In blocking mode a passing check returns true with the monitor still held and its key in
        /// lockKey, which must later go to UnlockMeta. A failed check or an exception releases the
        /// monitor first, and on a failed check res carries the reason. In non-blocking mode the
        /// monitor is always released in the finally block, so the returned lockKey refers to a
        /// monitor that is no longer held.
        /// </summary>
        public bool TryLockMeta(T t, out ActionResponse res, out object lockKey)
        {
            if (!isNeedLock(t))
            {
                res = null;
                lockKey = string.Empty;
                return true;
            }
            lockKey = Lock(t);
            if (isBlock)
            {
                try
                {
                    using (ConnectionWrapper conn = CreateHostConn(userId))
                    {
                        if (CheckMeta(conn, t, out res))
                        {
                            return true;
                        }
                        Unlock(lockKey);
                        return false;
                    }
                }
                catch
                {
                    Unlock(lockKey);
                    throw;
                }
            }
            else
            {
                try
                {
                    using (ConnectionWrapper conn = CreateHostConn(userId))
                    {
                        using (TransactionWrapper trans = conn.BeginTransaction())
                        {
                            if (CheckMeta(trans, t, out res))
                            {
                                // The commit keeps the metadata row that CheckMeta synced through
                                // this transaction; the rollback discards it.
                                trans.Commit();
                                return true;
                            }
                            trans.Rollback();
                            return false;
                        }
                    }
                }
                finally
                {
                    Unlock(lockKey);
                }
            }
        }

        /// <summary>
        /// ts is rebound to a lazy filter, so every pass over it (Any, Locks and the check loop)
        /// evaluates isNeedLock again. All monitors are taken before any check runs. The first
        /// failing meta stops the loop and leaves its reason in res. In blocking mode every monitor
        /// is then released; in non-blocking mode all checks and syncs share one transaction, so a
        /// single failure also rolls back the syncs of earlier metas.
        /// </summary>
        public bool TryLockMetas(IEnumerable<T> ts, out ActionResponse res, out IEnumerable<object> lockKeys)
        {
            ts = ts.Where(t => isNeedLock(t));
            if (!ts.Any())
            {
                res = null;
                lockKeys = new List<object>();
                return true;
            }
            res = null;
            lockKeys = Locks(ts);
            if (isBlock)
            {
                try
                {
                    using (ConnectionWrapper conn = CreateHostConn(userId))
                    {
                        foreach (T meta in ts)
                        {
                            if (!CheckMeta(conn, meta, out res))
                            {
                                Unlocks(lockKeys);
                                return false;
                            }
                        }
                        return true;
                    }
                }
                catch
                {
                    Unlocks(lockKeys);
                    throw;
                }
            }
            else
            {
                try
                {
                    using (ConnectionWrapper conn = CreateHostConn(userId))
                    {
                        using (TransactionWrapper trans = conn.BeginTransaction())
                        {
                            foreach (T meta in ts)
                            {
                                if (!CheckMeta(trans, meta, out res))
                                {
                                    trans.Rollback();
                                    return false;
                                }
                            }
                            trans.Commit();
                            return true;
                        }
                    }
                }
                finally
                {
                    Unlocks(lockKeys);
                }
            }
        }

        /// <summary>
        /// Builds the context string written with the timeout and slow-acquisition log lines.
        /// </summary>
        private string BuildLockLog(T meta)
        {
            return string.Format(
                "actionType:{0},userId:{1},deviceId:{2},table:{3},rowUid:{4},sessionId:{5},cashierUid:{6}",
                meta.ActionType, userId, meta.DeviceId, getHostMetaTableName(), getHostMetaRowUid(meta), meta.SessionId, meta.CashierUid);
        }

        /// <summary>
        /// The conn argument is a plain connection in blocking mode and a transaction in
        /// non-blocking mode. SkipCheck bypasses the subclass conflict check and leaves res null,
        /// but in non-blocking mode the metadata sync still runs.
        /// </summary>
        public bool CheckMeta(ISQLExecutor conn, T t, out ActionResponse res)
        {
            res = null;
            if (t.SkipCheck || CheckMetaNotSync(conn, t, out res))
            {
                if (!isBlock)
                {
                    syncHostMeta(conn, t);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// When Get finds no row, inserts one that is not locked and has lock type 0. Otherwise it
        /// only refreshes the cashier, and only when the meta carries a non-zero cashier uid that
        /// differs from the stored one, so a meta with cashier uid 0 never overwrites it.
        /// </summary>
        protected void syncHostMeta(ISQLExecutor conn, T meta)
        {
            string tableName = getHostMetaTableName();
            long rowUid = getHostMetaRowUid(meta);
            HostMetadataService hostMetadataService = new HostMetadataService();
            Objects.HostMetadata hostMetadata = hostMetadataService.Get(conn, userId, tableName, rowUid, false);
            if (hostMetadata == null)
            {
                hostMetadata = buildHostMeta(meta, tableName, rowUid, false, 0);
                addInsertHostMeta(hostMetadata);
                hostMetadataService.Add(conn, hostMetadata);
            }
            else
            {
                if (meta.CashierUid != 0 && hostMetadata.CashierUid != meta.CashierUid)
                {
                    hostMetadataService.UpdateCashier(conn, hostMetadata.Id, meta.CashierUid, meta.CashierName);
                }
            }
        }

        /// <summary>
        /// Fills the fields that only a new row needs: a fresh Uid, and a creation time copied from
        /// the update time that buildHostMeta stamped, so both timestamps of a new row are equal.
        /// </summary>
        protected void addInsertHostMeta(Objects.HostMetadata hostMeta)
        {
            hostMeta.Uid = UIdGenerator.CreateNew();
            hostMeta.CreatedDateTime = hostMeta.UpdatedDateTime;
        }

        protected Objects.HostMetadata buildHostMeta(T meta, string tableName, long rowUid, bool isLock, int lockType)
        {
            return new Objects.HostMetadata()
            {
                UserId = userId,
                TableName = tableName,
                RowUid = rowUid,
                Lock = isLock,
                LockType = lockType,
                DeviceId = meta.DeviceId,
                DeviceName = meta.DeviceName,
                SessionId = meta.SessionId,
                CashierName = meta.CashierName,
                CashierUid = meta.CashierUid,
                UpdatedDateTime = System.DateTime.Now
            };
        }

        /// <summary>
        /// For each meta, tries UpdateLock with a row flagged as locked under the given lock type,
        /// and inserts that row when UpdateLock returns false. All metas share one connection with
        /// no transaction, so an exception partway through leaves the earlier rows written.
        /// </summary>
        public void LockHostMetaPers(IEnumerable<T> metas, int lockType)
        {
            string tableName = getHostMetaTableName();
            HostMetadataService hostMetadataService = new HostMetadataService();
            using (ConnectionWrapper conn = CreateHostConn(userId))
            {
                foreach (T meta in metas)
                {
                    long rowUid = getHostMetaRowUid(meta);
                    Objects.HostMetadata hostMetadata = buildHostMeta(meta, tableName, rowUid, true, lockType);
                    if (!hostMetadataService.UpdateLock(conn, hostMetadata))
                    {
                        addInsertHostMeta(hostMetadata);
                        hostMetadataService.Add(conn, hostMetadata);
                    }
                }
            }
        }

        /// <summary>
        /// Returns at once for an empty set. All row uids are removed in one RemovePerLock call
        /// that uses the first meta's device id, so the metas are expected to come from a single
        /// device.
        /// </summary>
        public void UnlockHostMetaPers(IEnumerable<T> metas, int lockType, bool isForceUnlock)
        {
            if (!metas.Any()) { return; }
            T meta = metas.FirstOrDefault();
            string tableName = getHostMetaTableName();
            IEnumerable<long> rowUids = metas.Select(i => getHostMetaRowUid(i));
            HostMetadataService hostMetadataService = new HostMetadataService();
            using (ConnectionWrapper conn = CreateHostConn(userId))
            {
                hostMetadataService.RemovePerLock(conn, userId, tableName, rowUids, meta.DeviceId, lockType, isForceUnlock);
            }
        }

        /// <summary>
        /// Needs a non-empty list because metas[0] supplies the device id; TableJoinLockset checks
        /// Any before calling. When GetFirstReadLock returns a row, msg names that row's device and
        /// cashier and the method returns false.
        /// </summary>
        public bool CheckReadLock(List<T> metas, out string msg)
        {
            string tableName = getHostMetaTableName();
            IEnumerable<long> rowUids = metas.Select(i => getHostMetaRowUid(i));
            string deviceId = metas[0].DeviceId;
            HostMetadataService hostMetadataService = new HostMetadataService();
            using (ConnectionWrapper conn = CreateHostConn(userId))
            {
                Objects.HostMetadata hostMetadata = hostMetadataService.GetFirstReadLock(conn, userId, tableName, rowUids, deviceId);
                if (hostMetadata != null)
                {
                    msg = string.Format("此桌台正在被{0}登陆的员工{1}操作", hostMetadata.DeviceName, hostMetadata.CashierName);
                    return false;
                }
            }
            msg = null;
            return true;
        }
    }

    public class Meta
    {
        public int ActionType { get; set; }
        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public long SessionId { get; set; }
        public long CashierUid { get; set; }
        public string CashierName { get; set; }

        public bool SkipCheck { get; set; } = false;
    }
}
