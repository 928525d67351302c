using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Online payments for self-service orders, keyed by pending order uid; a row stays incomplete
    /// until one of the Complete methods is called.
    /// </summary>
    public interface ISelfServiceOrderPayOnlineRepository
    {
        /// <summary>
        /// 新增自助订单在线支付
        /// </summary>
        /// <param name="selfServiceOrderPayOnline"></param>
        /// <returns></returns>
        bool Add(SelfServiceOrderPayOnline selfServiceOrderPayOnline);

        /// <summary>
        /// 查询自助订单在线支付
        /// </summary>
        /// <param name="pendingOrderUid"></param>
        /// <returns></returns>
        SelfServiceOrderPayOnline GetByPendingOrderUid(long pendingOrderUid);

        /// <summary>
        /// 完成
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        bool Complete(long uid);

        /// <summary>
        /// 完成
        /// </summary>
        /// <param name="pendingOrderUid"></param>
        /// <returns></returns>
        bool CompleteByPendingOrderUid(long pendingOrderUid);

        /// <summary>
        /// 查询未完成的订单
        /// </summary>
        /// <returns></returns>
        IEnumerable<SelfServiceOrderPayOnline> GetUnCompleteOrder();
    }
}
