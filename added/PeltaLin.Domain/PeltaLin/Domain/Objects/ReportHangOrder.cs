namespace PeltaLin.Domain.Objects
{
    using System;
    using System.Data;
    using PeltaLin.Infrastructure.Extensions;

    /// <summary>
    /// A held (not yet paid) order in the hand-over report: a hangorder group, or a pendingOrder in the
    /// Chinese-food build. Its query names the time column "datetime" and adds the guest count.
    /// </summary>
    public class ReportHangOrder : ReportOrder
    {
        public int PeopleCount { get; set; }

        internal static new ReportOrder Create(DataRow row)
        {
            return new ReportHangOrder
            {
                CashierUid = row.GetValue<long>("CashierUid", 0),
                CreateTime = row.GetValue<DateTime>("datetime"),
                OrderAmount = row.GetValue<decimal>("OrderAmount"),
                OrderState = row.GetValue<ReportOrderState>("OrderState", ReportOrderState.Normal),
                OrderSourceUid = row.GetValue<long>("OrderSourceUid", 0),
                OrderType = row.GetValue<ReportOrderType>("OrderType", 0),
                PeopleCount = row.GetValue<int>("PeopleCount"),
            };
        }
    }
}
