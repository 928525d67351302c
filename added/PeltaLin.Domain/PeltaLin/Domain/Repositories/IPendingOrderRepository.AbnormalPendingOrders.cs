using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public partial interface IPendingOrderRepository
    {
        /// <summary>
        /// 异常挂单: the held orders left without a table status (PendingOrderSqlBuilder's abnormal
        /// held-order query), newest first.
        /// </summary>
        IEnumerable<AbnormalPendingOrderInfo> GetAbnormalPendingOrders();
    }
}
