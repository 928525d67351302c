/*
 * Locks a table, its table status, a pending order and a self order together for one user by
 * chaining four blocking locksets in a fixed order: table, then status, then pending order, then
 * self order. Every acquired key and its meta are recorded in lockKeyData. When any step fails,
 * ReleaseLock frees everything recorded so far; after a success the caller must call ReleaseLock
 * to drop the monitors, on the same thread. The list overloads dedupe by uid, skip zero uids and
 * lock each kind as one batch, and the persistent-lock and read-lock methods pass the same deduped
 * groups to each lockset.
 */
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.HostExtension.DataServices
{
    /**
     * 拼台相关锁 会员TableLock/TableStatusLock/PendingOrderLock情况
     * 1桌台没开台非会员购买：
     *     拼台所有检查，没有TableLock/开台
     * 2桌台已开台非会员购买
     *     拼台所有检查，+加锁TableStatusLock
     * 3桌台已开台+TableStatus无会员
     *     拼台所有检查，+加锁TableStatusLock
     * 4桌台已开台+TableStatus会员
     *     拼台所有检查，加锁TableLock/TableStatusLock
     * 5桌台没开台+挂单非会员购买：
     *     拼台所有检查，+加锁PendingOrderLock
     * 6桌台已开台+挂单非会员购买
     *     拼台所有检查，+加锁TableStatusLock/PendingOrderLock
     * 7桌台已开台+挂单+Table无桌台会员
     *     拼台所有检查，+加锁TableStatusLock/PendingOrderLock
     * 8桌台已开台+挂单+Table有桌台会员
     *     拼台所有检查，+加锁TableLock/TableStatusLock/PendingOrderLock
     *     
     * tableId=0 TableLock不加锁  TableMeta会校验
     * tableStatusId=0 TableStatus不加锁 TableStatusMeta会校验
     * PendingOrderUid=0 PendingOrderLock不加锁 PendingOrderMeta不需要校验
    */
    class TableJoinLockset : BaseDataService
    {
        /// <summary>
        /// Holds the keys and metas of every lock taken since the last ReleaseLock, which replaces
        /// it with an empty instance.
        /// </summary>
        private LockKeyData lockKeyData;
        private int userId;
        private TableLockset tableLockset;
        private TableStatusLockset tableStatusLockset;
        private PendingOrderLockset pendingOrderLockset;
        private SelfOrderLockset selfOrderLockset;
        /// <summary>
        /// Every inner lockset is blocking, so each successful try keeps its monitor until
        /// ReleaseLock.
        /// </summary>
        public TableJoinLockset(int userId)
        {
            this.userId = userId;
            tableLockset = new TableLockset(userId,true);
            tableStatusLockset = new TableStatusLockset(userId, true);
            pendingOrderLockset = new PendingOrderLockset(userId, true);
            selfOrderLockset = new SelfOrderLockset(userId, true);
            lockKeyData = new LockKeyData();
        }

        /// <summary>
        /// A SelfOrderMeta fits all four steps because it derives from PendingOrderMeta, which
        /// derives from TableStatusMeta and therefore from TableMeta. A failing step releases the
        /// earlier locks and stops the chain, and res then holds that step's reason.
        /// </summary>
        public bool TryLock(SelfOrderMeta meta, out ActionResponse res)
        {
            if (!TryLockTable(meta, out res)) { return false; }
            if (!TryLockTableStatus(meta, out res)) { return false; }
            if (!TryLockPendingOrder(meta, out res)) { return false; }
            if (!TryLockSelfOrder(meta, out res)) { return false; }
            return true;
        }

        public bool TryLock(PendingOrderMeta meta, out ActionResponse res)
        {
            if (!TryLockTable(meta, out res)) { return false; }
            if (!TryLockTableStatus(meta, out res)) { return false; }
            if (!TryLockPendingOrder(meta, out res)) { return false; }
            return true;
        }

        public bool TryLock(TableStatusMeta meta, out ActionResponse res)
        {
            if (!TryLockTable(meta, out res)) { return false; }
            if (!TryLockTableStatus(meta, out res)) { return false; }
            return true;
        }

        /// <summary>
        /// Self orders with uid 0 are skipped. On failure the lockset has already released its own
        /// monitor, so ReleaseLock only has to free the earlier steps. The key and the meta are
        /// appended together so ReleaseLock can give the lockset matching lists.
        /// </summary>
        private bool TryLockSelfOrder(SelfOrderMeta meta, out ActionResponse res)
        {
            res = null;
            if (meta.SelfOrderUid != 0)
            {
                object selfOrderKey;
                if (!selfOrderLockset.TryLockMeta(meta, out res, out selfOrderKey))
                {
                    ReleaseLock();
                    return false;
                }
                lockKeyData.SelfOrderLockKeys.Add(selfOrderKey); lockKeyData.SelfOrderMetas.Add(meta);
            }
            return true;
        }

        private bool TryLockPendingOrder(PendingOrderMeta meta, out ActionResponse res)
        {
            res = null;
            if (meta.PendingOrderUid != 0)
            {
                object pendingOrderKey;
                if (!pendingOrderLockset.TryLockMeta(meta, out res, out pendingOrderKey))
                {
                    ReleaseLock();
                    return false;
                }
                lockKeyData.PendingOrderLockKeys.Add(pendingOrderKey); lockKeyData.PendingOrderMetas.Add(meta);
            }
            return true;
        }

        private bool TryLockTableStatus(TableStatusMeta meta, out ActionResponse res)
        {
            res = null;
            if (meta.TableStatusUid != 0)
            {
                object tableStatusKey;
                if (!tableStatusLockset.TryLockMeta(meta, out res, out tableStatusKey))
                {
                    ReleaseLock();
                    return false;
                }
                lockKeyData.TableStatusLockKeys.Add(tableStatusKey); lockKeyData.TableStatusMetas.Add(meta);
            }
            return true;
        }

        /// <summary>
        /// A table uid of 0 means no table lock is taken; otherwise this follows the same pattern
        /// as the other single-meta steps.
        /// </summary>
        private bool TryLockTable(TableMeta meta, out ActionResponse res)
        {
            res = null;
            if (meta.TableUid != 0)
            {
                object tableKey;
                if (!tableLockset.TryLockMeta(meta, out res, out tableKey))
                {
                    ReleaseLock();
                    return false;
                }
                lockKeyData.TableLockKeys.Add(tableKey); lockKeyData.TableMetas.Add(meta);
            }
            return true;
        }

        /// <summary>
        /// Each kind is deduped and locked as one batch before the next kind starts, so all table
        /// monitors are held before any table status is tried. A failure in a later kind frees the
        /// earlier kinds through ReleaseLock.
        /// </summary>
        public bool TryLock(IEnumerable<SelfOrderMeta> metas, out ActionResponse res)
        {
            if (!TryLockTable(metas, out res)) { return false; }
            if (!TryLockTableStatus(metas, out res)) { return false; }
            if (!TryLockPendingOrder(metas, out res)) { return false; }
            if (!TryLockSelfOrder(metas, out res)) { return false; }
            return true;
        }

        public bool TryLock(IEnumerable<PendingOrderMeta> metas, out ActionResponse res)
        {
            if (!TryLockTable(metas, out res)) { return false; }
            if (!TryLockTableStatus(metas, out res)) { return false; }
            if (!TryLockPendingOrder(metas, out res)) { return false; }
            return true;
        }

        public bool TryLock(IEnumerable<TableStatusMeta> metas, out ActionResponse res)
        {
            if (!TryLockTable(metas, out res)) { return false; }
            if (!TryLockTableStatus(metas, out res)) { return false; }
            return true;
        }

        /// <summary>
        /// On failure, TryLockMetas has already released this batch's monitors, so ReleaseLock
        /// covers only the kinds locked before it.
        /// </summary>
        private bool TryLockSelfOrder(IEnumerable<SelfOrderMeta> metas, out ActionResponse res)
        {
            res = null;
            IEnumerable<SelfOrderMeta> selfOrders = DistinctSelfOrder(metas);
            if (selfOrders.Any())
            {
                IEnumerable<object> selfOrderKeys;
                if (!selfOrderLockset.TryLockMetas(selfOrders, out res, out selfOrderKeys))
                {
                    ReleaseLock();
                    return false;
                }
                else { lockKeyData.SelfOrderLockKeys.AddRange(selfOrderKeys); lockKeyData.SelfOrderMetas.AddRange(selfOrders); }
            }
            return true;
        }
        private bool TryLockPendingOrder(IEnumerable<PendingOrderMeta> metas, out ActionResponse res)
        {
            res = null;
            List<PendingOrderMeta> pendingOrders = DistinctPendingOrder(metas);
           if (pendingOrders.Any())
            {
                IEnumerable<object> pendingOrderKeys;
                if (!pendingOrderLockset.TryLockMetas(pendingOrders, out res, out pendingOrderKeys))
                {
                    ReleaseLock();
                    return false;
                }
                else { lockKeyData.PendingOrderLockKeys.AddRange(pendingOrderKeys); lockKeyData.PendingOrderMetas.AddRange(pendingOrders); }
            }
            return true;
        }

        private bool TryLockTableStatus(IEnumerable<TableStatusMeta> metas, out ActionResponse res)
        {
            res = null;
            List<TableStatusMeta> tableStatuss = DistinctTableStatus(metas);
            if (tableStatuss.Any())
            {
                IEnumerable<object> tableStatusKeys;
                if (!tableStatusLockset.TryLockMetas(tableStatuss, out res, out tableStatusKeys))
                {
                    ReleaseLock();
                    return false;
                }
                else { lockKeyData.TableStatusLockKeys.AddRange(tableStatusKeys); lockKeyData.TableStatusMetas.AddRange(tableStatuss); }
            }
            return true;
        }

        private bool TryLockTable(IEnumerable<TableMeta> metas, out ActionResponse res)
        {
            res = null;
            List<TableMeta> tables = DistinctTable(metas);
            if (tables.Any())
            {
                IEnumerable<object> tableKeys;
                if (!tableLockset.TryLockMetas(tables, out res, out tableKeys))
                {
                    ReleaseLock();
                    return false;
                }
                else { lockKeyData.TableLockKeys.AddRange(tableKeys); lockKeyData.TableMetas.AddRange(tables); }
            }
            return true;
        }

        /// <summary>
        /// Releases the kinds in acquisition order. UnlockMetas returns early for empty lists, so
        /// kinds with nothing recorded are left alone. The record is then reset, so a second call
        /// releases nothing.
        /// </summary>
        public void ReleaseLock()
        {
            tableLockset.UnlockMetas(lockKeyData.TableMetas, lockKeyData.TableLockKeys);
            tableStatusLockset.UnlockMetas(lockKeyData.TableStatusMetas, lockKeyData.TableStatusLockKeys);
            pendingOrderLockset.UnlockMetas(lockKeyData.PendingOrderMetas, lockKeyData.PendingOrderLockKeys);
            selfOrderLockset.UnlockMetas(lockKeyData.SelfOrderMetas, lockKeyData.SelfOrderLockKeys);
            lockKeyData = new LockKeyData();
        }

        /// <summary>
        /// Writes persistent lock flags for the deduped tables, statuses and pending orders; self
        /// orders are not included. Each kind uses its own connection, so a failure in a later kind
        /// leaves the earlier kinds written.
        /// </summary>
        public void LockHostMetaPers(IEnumerable<PendingOrderMeta> metas, int lockType)
        {
            List<TableMeta> tables = DistinctTable(metas);
            if (tables.Any()) { tableLockset.LockHostMetaPers(tables, lockType); }
            List<TableStatusMeta> tableStatuss = DistinctTableStatus(metas);
            if (tableStatuss.Any()) { tableStatusLockset.LockHostMetaPers(tableStatuss, lockType); }
            List<PendingOrderMeta> pendingOrders = DistinctPendingOrder(metas);
            if (pendingOrders.Any()) { pendingOrderLockset.LockHostMetaPers(pendingOrders, lockType); }
        }

        /// <summary>
        /// Removes the persistent flags kind by kind with the same lock type. Each lockset uses the
        /// device id of the first meta in its group.
        /// </summary>
        public void UnlockHostMetaPers(IEnumerable<PendingOrderMeta> metas, int lockType, bool isForceUnlock)
        {
            List<TableMeta> tables = DistinctTable(metas);
            if (tables.Any()) { tableLockset.UnlockHostMetaPers(tables, lockType, isForceUnlock); }
            List<TableStatusMeta> tableStatuss = DistinctTableStatus(metas);
            if (tableStatuss.Any()) { tableStatusLockset.UnlockHostMetaPers(tableStatuss, lockType, isForceUnlock); }
            List<PendingOrderMeta> pendingOrders = DistinctPendingOrder(metas);
            if (pendingOrders.Any()) { pendingOrderLockset.UnlockHostMetaPers(pendingOrders, lockType, isForceUnlock); }
        }

        /// <summary>
        /// Checks tables, then statuses, then pending orders, and stops at the first read lock
        /// found, with msg coming from the lockset that found it. Empty groups are skipped, which
        /// also keeps Lockset.CheckReadLock from indexing an empty list.
        /// </summary>
        public bool CheckReadLock(IEnumerable<PendingOrderMeta> metas, out string msg)
        {
            List<TableMeta> tables = DistinctTable(metas);
            if (tables.Any() && !tableLockset.CheckReadLock(tables, out msg)) { return false; }
            List<TableStatusMeta> tableStatuss = DistinctTableStatus(metas);
            if (tableStatuss.Any() && !tableStatusLockset.CheckReadLock(tableStatuss, out msg)) { return false; }
            List<PendingOrderMeta> pendingOrders = DistinctPendingOrder(metas);
            if (pendingOrders.Any() && !pendingOrderLockset.CheckReadLock(pendingOrders, out msg)) { return false; }
            msg = null;
            return true;
        }
        /// <summary>
        /// Keeps the first meta for each non-zero uid, in input order: metas with uids 5, 0, 5 and
        /// 7 give the metas for 5 and 7.
        /// </summary>
        private IEnumerable<SelfOrderMeta> DistinctSelfOrder(IEnumerable<SelfOrderMeta> metas)
        {
            List<SelfOrderMeta> distMetas = new List<SelfOrderMeta>();// 自助订单PosPalLI.V5.Base.SelfOrderPK
            List<long> distSelfOrderUids = new List<long>();
            foreach (SelfOrderMeta i in metas)
            {
                if (i.SelfOrderUid == 0) { }
                else if (distSelfOrderUids.Contains(i.SelfOrderUid)) { }
                else { distSelfOrderUids.Add(i.SelfOrderUid); distMetas.Add(i); }
            }
            return distMetas;
        }
        /// <summary>
        /// Applies the same rule as DistinctSelfOrder, keyed by pending-order uid.
        /// </summary>
        private List<PendingOrderMeta> DistinctPendingOrder(IEnumerable<PendingOrderMeta> metas)
        {
            List<PendingOrderMeta> distMetas = new List<PendingOrderMeta>();// 挂单PosPalLI.V5.Base.PendingOrderPK
            List<long> distPendingOrderUids = new List<long>();
            foreach (PendingOrderMeta i in metas)
            {
                if (i.PendingOrderUid == 0) { }
                else if (distPendingOrderUids.Contains(i.PendingOrderUid)) { }
                else { distPendingOrderUids.Add(i.PendingOrderUid); distMetas.Add(i); }
            }
            return distMetas;
        }
        /// <summary>
        /// Applies the same rule, keyed by table status uid.
        /// </summary>
        private List<TableStatusMeta> DistinctTableStatus(IEnumerable<TableStatusMeta> metas)
        {
            List<TableStatusMeta> distMetas = new List<TableStatusMeta>();// 桌台状态
            List<long> distTableStatusUids = new List<long>();
            foreach (TableStatusMeta i in metas)
            {
                if (i.TableStatusUid == 0) { }
                else if (distTableStatusUids.Contains(i.TableStatusUid)) { }
                else { distTableStatusUids.Add(i.TableStatusUid); distMetas.Add(i); }
            }
            return distMetas;
        }
        /// <summary>
        /// Applies the same rule, keyed by table uid.
        /// </summary>
        private List<TableMeta> DistinctTable(IEnumerable<TableMeta> metas)
        {
            List<TableMeta> distMetas = new List<TableMeta>();// 桌台Host.V5.Domain.Table
            List<long> distTableUids = new List<long>();
            foreach (TableMeta i in metas)
            {
                if (i.TableUid == 0) { }
                else if (distTableUids.Contains(i.TableUid)) { }
                else { distTableUids.Add(i.TableUid); distMetas.Add(i); }
            }
            return distMetas;
        }
        /// <summary>
        /// Looks up the table uids for all non-zero table status uids in the list and sets TableUid
        /// to 0 on every meta whose table is among them. A later DistinctTable then drops those
        /// tables, so no table lock is taken for them. This changes the caller's metas, including a
        /// meta whose own status uid is 0 when another meta's status maps to its table.
        /// </summary>
        public void RemoveElement(IEnumerable<PendingOrderMeta> metas)
        {
            List<long> tableStatuss = metas.Where(i => i.TableStatusUid > 0).Select(i => i.TableStatusUid).ToList();
            if (tableStatuss.Count() > 0)
            {
                TableStatusService tableStatusService = new TableStatusService();
                IEnumerable<long> tables = tableStatusService.GetTableUids(userId, tableStatuss);
                foreach (PendingOrderMeta NewOrder in metas)
                {
                    if (NewOrder.TableUid > 0)
                    {
                        if (tables.Contains(NewOrder.TableUid))
                        {
                            NewOrder.TableUid = 0;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Holds one pair of parallel lists per kind. Keys and metas are appended together, and
    /// ReleaseLock passes each pair to the matching lockset's UnlockMetas.
    /// </summary>
    class LockKeyData
    {
        public List<object> TableLockKeys = new List<object>();// 桌台
        public List<TableMeta> TableMetas = new List<TableMeta>();// 桌台
        public List<object> TableStatusLockKeys = new List<object>();// 桌台状态
        public List<TableStatusMeta> TableStatusMetas = new List<TableStatusMeta>();// 桌台状态
        public List<object> PendingOrderLockKeys = new List<object>();// 挂单
        public List<PendingOrderMeta> PendingOrderMetas = new List<PendingOrderMeta>();// 挂单
        public List<object> SelfOrderLockKeys = new List<object>();// 自助订单
        public List<SelfOrderMeta> SelfOrderMetas = new List<SelfOrderMeta>();// 自助订单
    }
}
