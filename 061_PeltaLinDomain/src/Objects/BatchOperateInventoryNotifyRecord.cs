/*
 * Holds one row of the SQLite table that queues batch inventory notifications for a StartRow to
 * EndRow range of a batch operation, together with its retry state. State holds one of the five
 * constants. The repository's Mark methods move a row to processing and then to success or to a
 * state the caller chooses. Create maps a DataRow by column name and reads the two optional times
 * as nullable values.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 批量操作商品库存通知SQLite 同步记录
    /// </summary>
    public class BatchOperateInventoryNotifyRecord
    {
        /// <summary>
        /// 待处理
        /// </summary>
        public const int StatePending = 0;
        /// <summary>
        /// 处理中
        /// </summary>
        public const int StateProcessing = 1;
        /// <summary>
        /// 完成
        /// </summary>
        public const int StateSuccess = 2;
        /// <summary>
        /// 失败
        /// </summary>
        public const int StateFailed = -1;
        /// <summary>
        /// 挂起
        /// </summary>
        public const int StateSuspended = 3;

        public long Id { get; set; }

        public long BatchOperateId { get; set; }

        public int Partition { get; set; }

        public int StartRow { get; set; }

        public int EndRow { get; set; }

        public int MessageType { get; set; }

        public string MessageContent { get; set; }

        public int State { get; set; }

        public int RetryCount { get; set; }

        /// <summary>
        /// AddRange always writes this value, so a record left at 0 is stored as 0 rather than as
        /// the table default of 10.
        /// </summary>
        public int MaxRetryCount { get; set; }

        /// <summary>
        /// When a failed row has a null value, the next load picks it up. When a time is set, the
        /// row waits until that moment.
        /// </summary>
        public DateTime? NextRetryTime { get; set; }

        public string LastMessage { get; set; }

        public DateTime CreatedTime { get; set; }

        /// <summary>
        /// For a processing row this is the claim time. The repository compares it with the expiry
        /// cutoff to reclaim rows that were left unfinished.
        /// </summary>
        public DateTime UpdatedTime { get; set; }

        /// <summary>
        /// Each Mark method sets this field. DeleteSuccessBefore compares it with the cutoff to
        /// decide which successful rows to remove.
        /// </summary>
        public DateTime? ExecuteTime { get; set; }

        /// <summary>
        /// The column names must match the table columns the repository creates and selects; a
        /// renamed column breaks this mapping.
        /// </summary>
        public static BatchOperateInventoryNotifyRecord Create(DataRow row)
        {
            return new BatchOperateInventoryNotifyRecord
            {
                Id = row.GetValue<long>("id"),
                BatchOperateId = row.GetValue<long>("batchOperateId"),
                Partition = row.GetValue<int>("partition"),
                StartRow = row.GetValue<int>("startRow"),
                EndRow = row.GetValue<int>("endRow"),
                MessageType = row.GetValue<int>("messageType"),
                MessageContent = row.GetValue<string>("messageContent"),
                State = row.GetValue<int>("state"),
                RetryCount = row.GetValue<int>("retryCount"),
                MaxRetryCount = row.GetValue<int>("maxRetryCount"),
                NextRetryTime = row.GetNullableValue<DateTime>("nextRetryTime"),
                LastMessage = row.GetValue<string>("lastMessage"),
                CreatedTime = row.GetValue<DateTime>("createdTime"),
                UpdatedTime = row.GetValue<DateTime>("updatedTime"),
                ExecuteTime = row.GetNullableValue<DateTime>("executeTime")
            };
        }
    }
}
