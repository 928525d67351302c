using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Compares a stored web order's status with a new one, so stale updates do not overwrite newer
    /// states.
    /// </summary>
    public interface IProductOrderStatusServices : IBaseServices
    {
        /// <summary>
        /// 根据订单号比较网络订单状态
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        bool CompareOrderStatusIndex(string orderNo, int status);

        /// <summary>
        /// 申请退款
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        bool SetApplyRefundState(string orderNo);
    }
}
