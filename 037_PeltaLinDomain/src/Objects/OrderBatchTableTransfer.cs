/*
 * Keeps a per-batch history of table transfers on pending order items and reads it back for
 * display. Append copies a record into each item's OrderBatch history, creating a missing batch or
 * list and skipping Uids that are already present. The display helper scans that history from the
 * end, so the last non-null entry counts as the latest. GetDirectSourceSuffix and GetGroupKey both
 * build on that entry: one produces a text suffix naming the source table, and the other produces
 * a key for grouping batches.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 商户操作历史中的一条桌台转移记录快照。
    /// </summary>
    public class TableTransferRecord
    {
        /// <summary>
        /// 转移记录 UID。追加历史时用于去重。
        /// </summary>
        public long Uid { get; set; }

        /// <summary>
        /// 转移发生时的源桌 UID。
        /// </summary>
        public long FromTableUid { get; set; }

        /// <summary>
        /// 转移发生时的源桌名称快照。
        /// </summary>
        public string FromTableName { get; set; }

        /// <summary>
        /// 转移发生时的目标桌 UID。
        /// </summary>
        public long ToTableUid { get; set; }

        /// <summary>
        /// 转移发生时的目标桌名称快照。
        /// </summary>
        public string ToTableName { get; set; }

        /// <summary>
        /// 转移操作时间。
        /// </summary>
        public DateTime OperateTime { get; set; }

        /// <summary>
        /// 操作收银员 UID。
        /// </summary>
        public long CashierUid { get; set; }

        /// <summary>
        /// 操作设备标识。
        /// </summary>
        public string DeviceId { get; set; }
    }

    /// <summary>
    /// 商户端操作历史展示辅助方法。
    /// </summary>
    public static class OrderBatchTableTransferDisplayHelper
    {
        /// <summary>
        /// 返回最新一条非空的桌台转移记录。
        /// </summary>
        public static TableTransferRecord GetLatestValid(OrderBatch orderBatch)
        {
            // A null batch or null history gives null, which the callers below turn into an empty
            // suffix or zero fields in the key.
            if (orderBatch == null || orderBatch.TableTransferHistory == null)
                return null;

            // Walks backwards so the most recently appended record wins and null entries are
            // skipped; for example, history [A, B, null] returns B.
            for (int i = orderBatch.TableTransferHistory.Count - 1; i >= 0; i--)
            {
                TableTransferRecord record = orderBatch.TableTransferHistory[i];
                if (record != null)
                    return record;
            }

            return null;
        }

        /// <summary>
        /// 返回操作历史桌台列可直接拼接的转入来源后缀。
        /// </summary>
        public static string GetDirectSourceSuffix(OrderBatch orderBatch)
        {
            TableTransferRecord record = GetLatestValid(orderBatch);
            // A blank or whitespace-only source name yields an empty string, so callers can append
            // the suffix without checking it.
            if (record == null || string.IsNullOrWhiteSpace(record.FromTableName))
                return string.Empty;

            // The name is trimmed first; for example, a FromTableName of " A1 " gives "（由A1转入）".
            return $"（由{record.FromTableName.Trim()}转入）";
        }

        /// <summary>
        /// 分批归组键：批次创建时间、最新有效转移记录及来源桌快照一致时归为同一批。
        /// 不包含 ToTableUid。
        /// </summary>
        public static string GetGroupKey(OrderBatch orderBatch)
        {
            if (orderBatch == null)
                return string.Empty;

            TableTransferRecord latest = GetLatestValid(orderBatch);
            // Joins creation ticks, latest Uid, FromTableUid and FromTableName with "|". With no
            // valid record the key ends in "|0|0|", so batches without transfers are grouped by
            // creation time alone.
            return string.Format(
                "{0}|{1}|{2}|{3}",
                orderBatch.CreatedDateTime.Ticks,
                latest == null ? 0L : latest.Uid,
                latest == null ? 0L : latest.FromTableUid,
                latest == null ? string.Empty : (latest.FromTableName ?? string.Empty));
        }
    }

    /// <summary>
    /// PendingOrderItem.OrderBatch 上转移记录历史的辅助追加方法。
    /// </summary>
    public static class OrderBatchTableTransferHistoryHelper
    {
        /// <summary>
        /// 将转移记录按 Uid 去重后追加到每个挂单项的批次历史中。
        /// 追加的是记录的副本，传入的记录对象本身不会被加入。
        /// </summary>
        public static bool Append(
            IEnumerable<PendingOrderItem> items,
            TableTransferRecord record)
        {
            // Uid is the deduplication key, so a null record or one with a non-positive Uid is
            // rejected with false before any item is touched.
            if (record == null || record.Uid <= 0)
                return false;

            bool changed = false;
            // A null item sequence is treated as empty, which returns false.
            foreach (PendingOrderItem item in items ?? Enumerable.Empty<PendingOrderItem>())
            {
                if (item == null)
                    continue;

                // A missing batch or history is created on the item in place, so the item is
                // modified before the duplicate check runs.
                if (item.OrderBatch == null)
                    item.OrderBatch = new OrderBatch();

                if (item.OrderBatch.TableTransferHistory == null)
                    item.OrderBatch.TableTransferHistory = new List<TableTransferRecord>();

                // Deduplication is per item: an item that already holds this Uid is skipped, while
                // the other items still receive the record.
                bool exists = item.OrderBatch.TableTransferHistory.Any(
                    history => history != null && history.Uid == record.Uid);
                if (exists)
                    continue;

                // Each item gets its own new object with every field copied, so a later edit to
                // one item's entry does not show in the others or in the passed record.
                item.OrderBatch.TableTransferHistory.Add(new TableTransferRecord
                {
                    Uid = record.Uid,
                    FromTableUid = record.FromTableUid,
                    FromTableName = record.FromTableName,
                    ToTableUid = record.ToTableUid,
                    ToTableName = record.ToTableName,
                    OperateTime = record.OperateTime,
                    CashierUid = record.CashierUid,
                    DeviceId = record.DeviceId
                });
                // The method returns true if at least one item received the record, and false if
                // every item already had it or none could take it.
                changed = true;
            }

            return changed;
        }
    }
}
