namespace PeltaLin.Domain.Objects
{
    using System;
    using System.Data;
    using PeltaLin.Infrastructure.Extensions;

    /// <summary>
    /// One order-like record of a cashier's shift as IReportRepository.GetReportOrderHistory reads it
    /// (ticket, top-up, gift pack, card sale, appointment, charge order ...); ReportTicket, ReportRecharge
    /// and ReportHangOrder add the columns of their own sources.
    /// </summary>
    public class ReportOrder
    {
        public ReportOrderType OrderType { get; set; }

        public ReportOrderState OrderState { get; set; }

        public long OrderSourceUid { get; set; }

        public long CashierUid { get; set; }

        public DateTime CreateTime { get; set; }

        public decimal OrderAmount { get; set; }

        /// <summary>
        /// Reads the shared columns OrderType, OrderState, CreateTime, CashierUid, OrderAmount and
        /// OrderSourceUid; a missing state reads as Normal.
        /// </summary>
        internal static ReportOrder Create(DataRow row)
        {
            return new ReportOrder
            {
                CashierUid = row.GetValue<long>("CashierUid", 0),
                CreateTime = row.GetValue<DateTime>("CreateTime"),
                OrderAmount = row.GetValue<decimal>("OrderAmount"),
                OrderState = row.GetValue<ReportOrderState>("OrderState", ReportOrderState.Normal),
                OrderSourceUid = row.GetValue<long>("OrderSourceUid", 0),
                OrderType = row.GetValue<ReportOrderType>("OrderType", 0),
            };
        }
    }
}
