/*
 * Holds one stored product sync package row, with its message content, retry count and execution
 * state, built from a DataRow by the static Create.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 产品信息包
    /// </summary>
    public class SyncProductPack
    {
        public long Id { get; set; }
        public Int32 MessageType { get; set; }
        public DateTime? InsertDate { get; set; }
        public Int64 SyncUid { get; set; }
        public Int64 ProductUid { get; set; }
        public String Tables { get; set; }
        public String MessageContent { get; set; }
        public Int32 RetryCount { get; set; }
        public Boolean IsSuccessExecute { get; set; }
        public DateTime? ExecuteTime { get; set; }
        public string syncVersion { get; set; }
        public Int32 businessType { get; set; }

        /// <summary>
        /// Each property comes from the column with the same name. InsertDate and ExecuteTime use
        /// GetNullableValue so they can stay null, while the other second arguments fix the read
        /// type, such as 0L for the 64-bit ids.
        /// </summary>
        public static SyncProductPack Create(DataRow row)
        {
            return new SyncProductPack
            {
                businessType = row.GetValue("businessType", 0),
                MessageType = row.GetValue("MessageType", 0),
                InsertDate = row.GetNullableValue("InsertDate", default(DateTime?)),
                Tables = row.GetValue("Tables", (String)null),
                RetryCount = row.GetValue("RetryCount", 0),
                IsSuccessExecute = row.GetValue("IsSuccessExecute", false),
                ExecuteTime = row.GetNullableValue("ExecuteTime", default(DateTime?)),
                ProductUid = row.GetValue("ProductUid", 0L),
                SyncUid = row.GetValue("SyncUid", 0L),
                MessageContent = row.GetValue("MessageContent", (String)null),
                syncVersion = row.GetValue("syncVersion", (String)null),
                Id = row.GetValue("Id", 0L),
            };
        }
    }
}
