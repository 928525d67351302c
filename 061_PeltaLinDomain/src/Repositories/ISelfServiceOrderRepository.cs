/*
 * Saves self-service orders and adds or reads their history by mark number.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.SelfService;
using SelfServiceOrder = PeltaLin.Domain.Objects.SelfService.SelfServiceOrder;

namespace PeltaLin.Domain.Repositories
{
    public interface ISelfServiceOrderRepository
    {
        /// <summary>
        /// Returns one bool for the whole batch of orders and passes text back through an out msg.
        /// </summary>
        bool SaveSelfServiceOrders(IEnumerable<SelfServiceOrder> orders, out string msg);

        /// <summary>
        /// 添加自助订单历史
        /// </summary>
        /// <param name="selfServiceOrderHistory"></param>
        /// <returns></returns>
        bool AddSelfServiceOrderHistory(SelfServiceOrderHistory selfServiceOrderHistory);

        /// <summary>
        /// 根据标识号查询自助订单历史
        /// </summary>
        /// <param name="markNo"></param>
        /// <returns></returns>
        IEnumerable<SelfServiceOrderHistory> GetSelfServiceOrderHistoriesByMarkNo(string markNo);
    }
}
