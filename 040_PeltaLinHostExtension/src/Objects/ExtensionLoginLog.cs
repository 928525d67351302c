/*
 * Holds one extension login log record and builds it from a DataRow whose columns are read by
 * name; LogoutDateTime stays null while the row's logout column is null.
 */
using System;
using System.Data;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// 分机登录日志
    /// </summary>
    public class ExtensionLoginLog
    {
        public long Id { get; set; }

        public int UserId { get; set; }

        /// <summary>
        /// 外部设备标识
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// 外部设备名
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// 平台
        /// </summary>
        public int Platform { get; set; }

        /// <summary>
        /// 登录时间
        /// </summary>
        public DateTime LoginDateTime { get; set; }

        /// <summary>
        /// 退出时间
        /// </summary>
        public DateTime? LogoutDateTime { get; set; }

        /// <summary>
        /// 平台版本号
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// 平台版本名
        /// </summary>
        public string VersionName { get; set; }

        /// <summary>
        /// 域名
        /// </summary>
        public string Domain { get; set; }

        /// <summary>
        /// 是否主机
        /// </summary>
        public bool IsHost { get; set; }

        /// <summary>
        /// 离线时长
        /// </summary>
        public int OfflineTime { get; set; }

        /// <summary>
        /// 会话
        /// </summary>
        public long SessionId { get; set; }

        /// <summary>
        /// Maps each column to the matching property through GetValue. The logout column is checked
        /// with IsNull first, so a record with no logout yields a null LogoutDateTime instead of a
        /// value read from a database null. The column names here, including the mixed-case
        /// VersionName, must stay in step with the table's columns for this mapping to find them.
        /// </summary>
        internal static ExtensionLoginLog Create(DataRow row)
        {
            return new ExtensionLoginLog()
            {
                Id = row.GetValue<long>("id"),
                UserId = row.GetValue<int>("userId"),
                DeviceId = row.GetValue<string>("deviceId"),
                DeviceName = row.GetValue<string>("deviceName"),
                Platform = row.GetValue<int>("platform"),
                LoginDateTime = row.GetValue<DateTime>("loginDateTime"),
                LogoutDateTime = row.IsNull("logoutDateTime") ? (DateTime?)null : row.GetValue<DateTime>("logoutDateTime"),
                Version = row.GetValue<int>("version"),
                VersionName = row.GetValue<string>("VersionName"),
                Domain = row.GetValue<string>("domain"),
                IsHost = row.GetValue<bool>("isHost"),
                OfflineTime = row.GetValue<int>("offlineTime"),
                SessionId = row.GetValue<long>("sessionId")
            };
        }
    }
}
