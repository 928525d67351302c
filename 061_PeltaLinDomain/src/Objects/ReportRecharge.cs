namespace PeltaLin.Domain.Objects
{
    using System;
    using System.Data;
    using PeltaLin.Infrastructure.Extensions;

    /// <summary>
    /// Recharge order read from a report row; it adds a gift amount to the shared order fields.
    /// </summary>
    public class ReportRecharge : ReportOrder
    {
        public decimal GiftAmount { get; set; }

        /// <summary>
        /// Maps the columns one to one by name, with 0 as the default for the cashier, source and
        /// type columns and Normal for the state column.
        /// </summary>
        internal static ReportOrder Create(DataRow row)
        {
            var order = new ReportRecharge
            {
                CashierUid = row.GetValue<long>("CashierUid", 0),
                CreateTime = row.GetValue<DateTime>("CreateTime"),
                OrderAmount = row.GetValue<decimal>("OrderAmount"),
                OrderState = row.GetValue<ReportOrderState>("OrderState", ReportOrderState.Normal),
                OrderSourceUid = row.GetValue<long>("OrderSourceUid", 0),
                OrderType = row.GetValue<ReportOrderType>("OrderType", 0),
                GiftAmount = row.GetValue<decimal>("GiftAmount"),
            };
            return order;
        }
    }
}
