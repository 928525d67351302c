using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Report queries over one cashier's records within a start and end time range.
    /// </summary>
    public interface IReportRepository
    {
        /// <summary>
        /// 获取收款记录列表
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="cashierUId"></param>
        /// <param name="payments"></param>
        /// <returns></returns>
        IEnumerable<ReportOrderPaymentHistoryItem> GetPaymentHistory(DateTime start, DateTime end, long cashierUId, IEnumerable<PayMethodSwitch> payments);
        /// <summary>
        /// 订单报表
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="cashierUId"></param>
        /// <returns></returns>
        IEnumerable<ReportOrder> GetReportOrderHistory(DateTime start, DateTime end, long cashierUId);

        /// <summary>
        ///优惠记录列表
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="cashierUId"></param>
        /// <returns></returns>
        IEnumerable<TicketItemDiscountHistory> GetPromotionHistory(DateTime start, DateTime end, long cashierUId);
        /// <summary>
        /// 报表交班记录
        /// </summary>
        /// <param name="cashierUId"></param>
        /// <returns></returns>
        IEnumerable<CashierHandOverReport> GetCashierHandOverReport(long cashierUId);

        /// <summary>
        /// Saves one hand-over record.
        /// </summary>
        bool AddCashierHandOverReport(CashierHandOverReport report);
    }
}
