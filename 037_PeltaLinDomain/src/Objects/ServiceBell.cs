/*
 * Record of one service bell entry, tied to a table and its table status by uid. It carries a
 * table number, the service items as one string, sync, creation and update times, and a del flag,
 * all built from one data row.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class ServiceBell
    {
        public Int64 Uid { get; set; }
        public Int32 UserId { get; set; }
        public Int64 TableStatusUid { get; set; }
        public Int64 TableUid { get; set; }
        public String TableNo { get; set; }
        public String ServiceItems { get; set; }
        public DateTime SyncDateTime { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public Boolean Del { get; set; }

        /// <summary>
        /// Maps each property from the column of the same name. Every field, including the three
        /// timestamps and del, is read as a non-nullable value, so the row must supply them all.
        /// </summary>
        public static ServiceBell Create(DataRow row)
        {
            return new ServiceBell()
            {
                Uid = row.GetValue<Int64>("uid"),
                UserId = row.GetValue<Int32>("userId"),
                TableStatusUid = row.GetValue<Int64>("TableStatusUid"),
                TableUid = row.GetValue<Int64>("TableUid"),
                TableNo = row.GetValue<string>("TableNo"),
                ServiceItems = row.GetValue<string>("ServiceItems"),
                SyncDateTime = row.GetValue<DateTime>("SyncDateTime"),
                CreatedDateTime = row.GetValue<DateTime>("createdDateTime"),
                UpdatedDateTime = row.GetValue<DateTime>("updatedDateTime"),
                Del = row.GetValue<Boolean>("del")
            };
        }
    }
}
