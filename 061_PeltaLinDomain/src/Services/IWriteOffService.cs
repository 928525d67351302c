using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Redeems coupon, bargain and group-purchase orders by order number; each write-off reports
    /// success as a bool and hands back a message through msg, so callers check both rather than
    /// catching exceptions.
    /// </summary>
    public interface IWriteOffService : IBaseServices
    {
        /// <summary>
        /// 核销券
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool WriteOffOrder(string orderNo, out string msg);

        /// <summary>
        /// 查询订单详细信息
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        QueryOrderByNoResponse QueryOrderByNo(string orderNo);

        /// <summary>
        /// 核销砍价券
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool WriteOffBargainOrder(string orderNo, out string msg);

        /// <summary>
        /// 核销团购券
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool WriteOffGroupPurchaseOrder(string orderNo, out string msg);

        /// <summary>
        /// 核销
        /// </summary>
        /// <param name="groupPurchaseVerificationrRequest"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool WriteOffGroupPurchaseOrder(GroupPurchaseVerificationrRequest groupPurchaseVerificationrRequest,out string msg);

        /// <summary>
        /// 查询团购订单详情
        /// </summary>
        /// <param name="purchaseOrderUid"></param>
        /// <returns></returns>
        GroupPurchaseOrderDetail QueryGroupPurchaseOrderDetail(long purchaseOrderUid);

        /// <summary>
        /// 查询砍价订单详情
        /// </summary>
        /// <param name="bargainOrderUid"></param>
        /// <returns></returns>
        BargainOrderDetail QueryBargainOrderDetail(long bargainOrderUid);
    }
}
