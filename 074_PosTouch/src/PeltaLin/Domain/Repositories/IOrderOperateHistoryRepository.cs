using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 表示订单操作历史仓储接口
    /// </summary>
    public interface IOrderOperateHistoryRepository
    {
        /// <summary>
        /// 添加订单操作历史
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        bool AddOrderOperateHistory(OrderOperateHistory model);

        /// <summary>
        /// 更新订单操作历史
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        bool UpdateOrderOperateHistory(OrderOperateHistory model);

        /// <summary>
        /// All operation history entries for one order number.
        /// </summary>
        List<OrderOperateHistory> GetOrderOperateHistoryListByOrderNo(string orderNo);
    }
}
