using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Payment detail reads per ticket uid.
    /// </summary>
    public interface ITicketPaymentRepository
    {
        /// <summary>
        /// General payment rows. Stored-value and prepaid card costs have their own methods.
        /// </summary>
        IEnumerable<TicketPayment> GetTicketPaymentsByTicketUId(long ticketUId);

        /// <summary>
        /// 根据单据uid获取储值支出明细
        /// </summary>
        /// <param name="ticketUId"></param>
        /// <returns></returns>
        IEnumerable<ShoppingCardCost> GetShoppingCardCostByTicketUId(long ticketUId);

        /// <summary>
        /// 根据单据uid获取预付卡支出明细
        /// </summary>
        /// <param name="ticketUId"></param>
        /// <returns></returns>
        IEnumerable<PrepaidCardCost> GetPrepaidCardCostByTicketUId(long ticketUId);

        /// <summary>
        /// 通过时间获取支付方式
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        IEnumerable<int> GetTicketPaymentMethodCodes(DateTime startTime, DateTime endTime);
    }
}
