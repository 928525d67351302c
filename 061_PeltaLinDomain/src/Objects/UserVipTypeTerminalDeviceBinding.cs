/*
 * Records the binding of a client device to a user's VIP type: its key, device number and name,
 * source type, and created, updated, bound and expiry times. CreateModel builds one from a data
 * row.
 */
using System;
using PeltaLin.Infrastructure.Extensions;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary> 
    /// 用户VIP类型绑定客户端设备对象
    /// </summary> 
    public class UserVipTypeTerminalDeviceBinding
    {
        public long id { get; set; }
        public int userId { get; set; }
        public int vipType { get; set; }
        public string key { get; set; }
        public string clientDeviceNO { get; set; }
        public DateTime createdDateTime { get; set; }
        public DateTime updateTime { get; set; }
        public DateTime bindDateTime { get; set; }
        public DateTime expiredDateTime { get; set; }
        public int sourceType { get; set; }
        public string clientDeviceName { get; set; }

        /// <summary>
        /// Numeric and date columns have explicit fallbacks of 0, 0L and new DateTime(), which
        /// equals DateTime.MinValue, while string columns use the single-argument form; the created
        /// time comes from column createdDatetime, cased differently from its property.
        /// </summary>
        public static UserVipTypeTerminalDeviceBinding CreateModel(DataRow row)
        {
            return new UserVipTypeTerminalDeviceBinding()
            {
                id = row.GetValue("id", 0L),
                userId = row.GetValue("userId", 0),
                vipType = row.GetValue("vipType", 0),
                key = row.GetValue<string>("key"),
                clientDeviceNO = row.GetValue<string>("clientDeviceNO"),
                createdDateTime = row.GetValue("createdDatetime",new DateTime()),
                updateTime = row.GetValue("updateTime", new DateTime()),
                bindDateTime = row.GetValue("bindDateTime", new DateTime()),
                expiredDateTime = row.GetValue("expiredDateTime", new DateTime()),
                sourceType = row.GetValue("sourceType", 0),
                clientDeviceName = row.GetValue<string>("clientDeviceName")
            };
        }
    }
}
