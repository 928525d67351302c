/*
 * Plain data shapes for the disconnect log: one stored row, the filters and paging for a page
 * query, and the totals returned for a time window. The log service and the SQLite repository pass
 * them in and out, and the repository maps each property of the row type to a table column of the
 * same meaning.
 */
using System;

namespace PeltaLin.Infrastructure.ExtensionDisconnect.Models
{
    /// <summary>
    /// One table row; DisconnectType is stored as its integer value and IsAbnormal as 1 or 0.
    /// </summary>
    public class ExtensionDisconnectLogRecord
    {
        public long Id { get; set; }
        public string SessionId { get; set; }
        public int UserId { get; set; }
        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public string HostAddress { get; set; }
        public int HostPort { get; set; }
        public int Platform { get; set; }
        public string ClientVersion { get; set; }
        public DateTime ConnectedAt { get; set; }
        public DateTime DisconnectedAt { get; set; }
        public DateTime? LastHeartbeatAt { get; set; }
        public int DurationSeconds { get; set; }
        public ExtensionDisconnectType DisconnectType { get; set; }
        public string DisconnectReason { get; set; }
        public bool IsAbnormal { get; set; }
        public DateTime CreatedAt { get; set; }
        public string ExtraJson { get; set; }
    }

    /// <summary>
    /// A UserId of zero or less and null filters add no condition; a PageNum or PageSize of zero or
    /// less becomes 1 or 20.
    /// </summary>
    public class ExtensionDisconnectQuery
    {
        public int UserId { get; set; }
        public DateTime? BeginTime { get; set; }
        public DateTime? EndTime { get; set; }
        public ExtensionDisconnectType? DisconnectType { get; set; }
        public bool? IsAbnormal { get; set; }
        public int PageNum { get; set; }
        public int PageSize { get; set; }
    }

    /// <summary>
    /// Counts cover whatever half-open begin-to-end window the caller passes, not only the current
    /// day.
    /// </summary>
    public class ExtensionDisconnectSummary
    {
        public int TodayDisconnectCount { get; set; }
        public int TodayAbnormalCount { get; set; }
        public DateTime? LatestDisconnectAt { get; set; }
        public string LatestDeviceName { get; set; }
    }
}
