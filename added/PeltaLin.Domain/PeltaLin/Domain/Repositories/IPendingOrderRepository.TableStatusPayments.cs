using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public partial interface IPendingOrderRepository
    {
        /// <summary>
        /// 根据桌台状态uids查询支付方式 (the payments taken on the tables, e.g. a deposit before any order)
        /// </summary>
        IEnumerable<PendingOrderPayment> GetPendingOrderPaymentsByTableStatusUids(IEnumerable<long> tableStatusUids);
    }
}
