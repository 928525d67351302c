/*
 * Records one table operation log entry. It holds the table, status, order and row version it
 * touched, the command and action codes, the request and finish times, text contexts, and the
 * operator's cashier, device and platform. Create fills every stored column from a DataRow, and
 * the JsonProperty names give the camelCase JSON form. Clone copies an entry but gives the copy an
 * empty VersionModel, so snapshot objects are not shared between an entry and its clone.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Data;

namespace PeltaLin.HostExtension.Objects
{
    [Serializable]
    public class TableOptLog
    {
        /// <summary>
        /// Id has no JsonProperty, so Newtonsoft uses the property name unless serializer settings
        /// change the naming.
        /// </summary>
        public long Id { get; set; }

        #region LogData
        [JsonProperty("userId")]
        public int UserId { get; set; }

        [JsonProperty("tableUid")]
        public long TableUid { get; set; }

        [JsonProperty("tableStatusUid")]
        public long TableStatusUid { get; set; }

        [JsonProperty("pendingOrderUid")]
        public long PendingOrderUid { get; set; }

        [JsonProperty("rowVersion")]
        public long RowVersion { get; set; }
        #endregion

        /// <summary>
        /// A new log starts with an empty VersionModel rather than null. Create does not read this
        /// member from the row, so loaded entries also begin with empty snapshots.
        /// </summary>
        public VersionModel VersionModel { get; set; } = new VersionModel();

        #region Additional Data
        [JsonProperty("command")]
        public int Command { get; set; }

        [JsonProperty("actionCode")]
        public int ActionCode { get; set; }

        /// <summary>
        /// 操作的描述
        /// </summary>
        [JsonProperty("optDesc")]
        public string OptDesc { get; set; }

        /// <summary>
        /// 请求操作的Id
        /// </summary>
        [JsonProperty("traceId")]
        public string TraceId { get; set; }

        [JsonProperty("requestContext")]
        public string RequestContext { get; set; }

        [JsonProperty("requestDateTime")]
        public DateTime RequestDateTime { get; set; }

        [JsonProperty("costTime")]
        public int CostTime { get; set; }

        [JsonProperty("finishDateTime")]
        public DateTime FinishDateTime { get; set; }

        [JsonProperty("versionContext")]
        public string VersionContext { get; set; }

        [JsonProperty("changeContext")]
        public string ChangeContext { get; set; }

        /// <summary>
        /// （optional）操作员
        /// </summary>
        [JsonProperty("optCashierUid")]
        public long OptCashierUid { get; set; }

        /// <summary>
        /// （optional）产生操作的设备id
        /// </summary>
        [JsonProperty("optDeviceId")]
        public string OptDeviceId { get; set; }

        /// <summary>
        /// （optional）设备信息
        /// </summary>
        [JsonProperty("optDeviceVer")]
        public string OptDeviceVer { get; set; }

        /// <summary>
        /// （optional）产生操作的平台
        /// </summary>
        [JsonProperty("optPlatform")]
        public int OptPlatform { get; set; }
        #endregion

        [JsonProperty("createDateTime")]
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// Column names equal the JsonProperty names, plus id. VersionModel is not read and keeps
        /// the empty instance from its initializer.
        /// </summary>
        internal static TableOptLog Create(DataRow row)
        {
            return new TableOptLog
            {
                Id = row.GetValue<long>("id"),
                UserId = row.GetValue<int>("userId"),
                TableUid = row.GetValue<long>("tableUid"),
                TableStatusUid = row.GetValue<long>("tableStatusUid"),
                PendingOrderUid = row.GetValue<long>("pendingOrderUid"),
                RowVersion = row.GetValue<long>("rowVersion"),
                Command = row.GetValue<int>("command"),
                ActionCode = row.GetValue<int>("actionCode"),
                OptDesc = row.GetValue<string>("optDesc"),
                TraceId = row.GetValue<string>("traceId"),
                RequestContext = row.GetValue<string>("requestContext"),
                RequestDateTime = row.GetValue<DateTime>("requestDateTime"),
                CostTime = row.GetValue<int>("costTime"),
                FinishDateTime = row.GetValue<DateTime>("finishDateTime"),
                VersionContext = row.GetValue<string>("versionContext"),
                ChangeContext = row.GetValue<string>("changeContext"),
                OptCashierUid = row.GetValue<long>("optCashierUid"),
                OptDeviceId = row.GetValue<string>("optDeviceId"),
                OptDeviceVer = row.GetValue<string>("optDeviceVer"),
                OptPlatform = row.GetValue<int>("optPlatform"),
                CreateDateTime = row.GetValue<DateTime>("createDateTime")
            };
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy. Numbers and dates are copied, and strings are
        /// shared, which does no harm because strings are immutable.
        /// </summary>
        public TableOptLog Clone()
        {
            TableOptLog log = (TableOptLog)this.MemberwiseClone();
            // Without this line, the copy and the original would point at the same VersionModel,
            // so assigning TableStatus on the clone would also change the original's snapshot. The
            // clone instead starts with all three snapshot members null.
            log.VersionModel = new VersionModel();
            return log;
        }
    }

    /// <summary>
    /// Holds the state snapshot attached to a log entry: the table status, the pending order and
    /// its items, each null until assigned.
    /// </summary>
    public class VersionModel
    {
        public PeltaLin.Domain.Objects.TableStatus TableStatus { get; set; }
        public PeltaLin.Domain.Objects.PendingOrder PendingOrder { get; set; }
        public IEnumerable<PeltaLin.Domain.Objects.PendingOrderItem> PendingOrderItems { get; set; }

    }
}
