/*
 * Adds and updates order operation history records and lists them for one order.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 订单操作、操作原因历史数据库存储操作
    /// </summary>
    public interface IOrderOperateHistoryRepository
    {
        bool AddOrderOperateHistory(OrderOperateHistory model);

        bool UpdateOrderOperateHistory(OrderOperateHistory model);

        /// <summary>
        /// Results are keyed by the order number string, not by a uid.
        /// </summary>
        List<OrderOperateHistory> GetOrderOperateHistoryListByOrderNo(string orderNo);
    }
}
