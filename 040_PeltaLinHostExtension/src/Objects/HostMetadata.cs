/*
 * Holds one host metadata row, which records a table row reference (table name, row uid and row
 * key) alongside a device, cashier and session, a lock flag and lock type, and created and updated
 * times. Create maps a DataRow into it column by column.
 */
using System;
using System.Data;

namespace PeltaLin.HostExtension.Objects
{
    public class HostMetadata
    {
        public long Id { get; set; }
        public long Uid { get; set; }
        public int UserId { get; set; }
        public string TableName { get; set; }
        public long RowUid { get; set; }
        public string RowKey { get; set; }
        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public long CashierUid { get; set; }
        public string CashierName { get; set; }
        public long SessionId { get; set; }
        public bool Lock { get; set; }

        public int LockType { get; set; }

        public DateTime CreatedDateTime { get; set; }
        public DateTime UpdatedDateTime { get; set; }

        /// <summary>
        /// Unlike ExtensionLoginLog.Create, no column is checked with IsNull first; every value,
        /// including both dates, goes straight through GetValue by column name.
        /// </summary>
        internal static HostMetadata Create(DataRow row)
        {
            return new HostMetadata()
            {
                Id = row.GetValue<long>("id"),
                Uid = row.GetValue<long>("uid"),
                UserId = row.GetValue<int>("userId"),
                TableName = row.GetValue<string>("tableName"),
                RowUid = row.GetValue<long>("rowUid"),
                RowKey = row.GetValue<string>("rowKey"),
                DeviceId = row.GetValue<string>("deviceId"),
                DeviceName = row.GetValue<string>("deviceName"),
                CashierName = row.GetValue<string>("cashierName"),
                CashierUid = row.GetValue<long>("cashierUid"),
                SessionId = row.GetValue<long>("sessionId"),
                Lock = row.GetValue<bool>("lock"),
                LockType = row.GetValue<int>("lockType"),
                CreatedDateTime = row.GetValue<DateTime>("createdDateTime"),
                UpdatedDateTime = row.GetValue<DateTime>("updatedDateTime")
            };
        }
    }
}
