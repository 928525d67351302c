/*
 * Contract for persisting batch inventory notification records: table setup, bulk insert, loading
 * due rows, claiming and state updates, and removal of old successful rows.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 批量操作商品库存通知SQLite 同步记录仓储
    /// </summary>
    public interface IBatchOperateInventoryNotifyRepository
    {
        void EnsureTable();

        bool AddRange(IEnumerable<BatchOperateInventoryNotifyRecord> records);

        IEnumerable<BatchOperateInventoryNotifyRecord> LoadRetryable(int maxCount, DateTime now, DateTime processingExpireTime);

        bool MarkProcessing(long id, DateTime now, DateTime processingExpireTime);

        bool MarkSuccess(long id, string message);

        bool MarkFailed(long id, int state, string message, DateTime? nextRetryTime);

        bool DeleteSuccessBefore(DateTime beforeTime);
    }
}
