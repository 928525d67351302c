/*
 * Maps a table-status lock row into a TableStatusLock, holding the device id, cashier uid and lock
 * time stored for a table status. Create and CreateForClient read the same columns, with
 * DateTime.MinValue as the fallback for the three dates. Only Create reads "del", so a lock built
 * by CreateForClient always has Del false.
 */
using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    public class TableStatusLock
    {
        public Int64 Uid { get; set; }
        public Int32 UserId { get; set; }
        public long TableStatusUid { get; set; }
        public long TableUid { get; set; }
        public string DeviceId { get; set; }
        public long CashierUid { get; set; }
        public DateTime LockDateTime { get; set; }
        public DateTime CreateDateTime { get; set; }
        public DateTime UpdateDateTime { get; set; }
        public bool Del { get; set; }
        /// <summary>
        /// The date columns here are "createDateTime" and "updateDateTime", not the
        /// "createdDateTime" and "updatedDateTime" names the other row mappers use. Rows passed in
        /// must carry these exact spellings.
        /// </summary>
        public static TableStatusLock Create(DataRow row)
        {
            var info = new TableStatusLock()
            {
                Uid = row.GetValue("uid", 0L),
                UserId = row.GetValue("userId", 0),
                TableStatusUid = row.GetValue("tableStatusUid", 0L),
                TableUid = row.GetValue("tableUid", 0L),
                DeviceId = row.GetValue<string>("deviceId"),
                CashierUid = row.GetValue("cashierUid", 0L),
                LockDateTime = row.GetValue("lockDateTime", DateTime.MinValue),
                CreateDateTime = row.GetValue("createDateTime", DateTime.MinValue),
                UpdateDateTime = row.GetValue("updateDateTime", DateTime.MinValue),
                Del = row.GetValue("del", false)
            };
            return info;
        }

        /// <summary>
        /// A separate copy of the column list, so a new column has to be added both here and in
        /// Create.
        /// </summary>
        public static TableStatusLock CreateForClient(DataRow row)
        {
            var info = new TableStatusLock
            {
                Uid = row.GetValue("uid", 0L),
                UserId = row.GetValue("userId", 0),
                TableStatusUid = row.GetValue("tableStatusUid", 0L),
                TableUid = row.GetValue("tableUid", 0L),
                DeviceId = row.GetValue<string>("deviceId"),
                CashierUid = row.GetValue("cashierUid", 0L),
                LockDateTime = row.GetValue("lockDateTime", DateTime.MinValue),
                CreateDateTime = row.GetValue("createDateTime", DateTime.MinValue),
                UpdateDateTime = row.GetValue("updateDateTime", DateTime.MinValue)
            };
            return info;
        }
    }
}
