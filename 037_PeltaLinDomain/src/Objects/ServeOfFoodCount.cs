/*
 * Holds a total count and a second count for one pending order. They are loaded from the
 * pendingOrderUid, totalCount and count columns of a data row.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class ServeOfFoodCount
    {
        public Int64 PendingOrderUid { get; set; }
        public Int32 TotalCount { get; set; }
        public Int32 Count { get; set; }

        public static ServeOfFoodCount Create(DataRow row)
        {
            return new ServeOfFoodCount()
            {
                PendingOrderUid = row.GetValue<Int64>("pendingOrderUid"),
                TotalCount = row.GetValue<Int32>("totalCount"),
                Count = row.GetValue<Int32>("count")
            };
        }
    }
}
