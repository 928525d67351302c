/*
 * Report queries over a time range for one cashier, plus storage and sent state of cashier
 * hand-over reports.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IReportRepository
    {
        /// <summary>
        /// payments is a sequence of PayMethodSwitch, passed alongside the time range and the
        /// cashier uid.
        /// </summary>
        IEnumerable<ReportOrderPaymentHistoryItem> GetPaymentHistory(DateTime start, DateTime end, long cashierUId, IEnumerable<PayMethodSwitch> payments);

        IEnumerable<ReportOrder> GetReportOrderHistory(DateTime start, DateTime end, long cashierUId);

        IEnumerable<TicketItemDiscountHistory> GetPromotionHistory(DateTime start, DateTime end, long cashierUId);

        IEnumerable<CashierHandOverReport> GetCashierHandOverReport(long cashierUId);

        CashierHandOverReport GetCashierHandOverReportByUid(long cashierHandOverReportUid);

        bool AddCashierHandOverReport(CashierHandOverReport report);

        /// <summary>
        /// state is a plain int, and the result is a single bool.
        /// </summary>
        bool SetCashierHandOverReportSentState(long uid, int state);
    }
}
