/*
 * Slim record of a table status row, holding only its id, its group and the pending order it
 * points to. It is built from a data row.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class PaidTableStatus
    {
        public Int64 Uid { get; set; }
        public Int64 GroupUid { get; set; }
        public Int64? PendingOrderUid { get; set; }
        /// <summary>
        /// Reads pendingOrderUid as nullable, so a row without a pending order gives null rather
        /// than zero.
        /// </summary>
        public static PaidTableStatus Create(DataRow row)
        {
            return new PaidTableStatus()
            {
                PendingOrderUid = row.GetNullableValue<Int64>("pendingOrderUid"),
                Uid = row.GetValue<Int64>("uid"),
                GroupUid = row.GetValue<Int64>("GroupUid")
            };
        }
    }
}
