/*
 * Builds a gift-package sale report order from one DataRow by copying its cashier, time, amount,
 * state, source and type columns into the returned ReportOrder.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class ReportGiftPackageSaleOrder : ReportOrder
    {
        internal static ReportOrder Create(DataRow row)
        {
            ReportOrder o = new ReportGiftPackageSaleOrder {
                CashierUid = row.GetValue<long>("CashierUid", 0L)
            };
            o.CreateTime = row.GetValue<DateTime>("CreateTime");
            o.OrderAmount = row.GetValue<decimal>("OrderAmount");
            // Only this read and the two Uid reads pass a fallback argument; CreateTime,
            // OrderAmount and OrderType pass none.
            o.OrderState = row.GetValue<ReportOrderState>("OrderState", ReportOrderState.Normal);
            o.OrderSourceUid = row.GetValue<long>("OrderSourceUid", 0L);
            o.OrderType = row.GetValue<ReportOrderType>("OrderType");
            return o;
        }
    }
}
