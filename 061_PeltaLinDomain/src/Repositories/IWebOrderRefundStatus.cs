using System;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Web order refund records held in memory. GetCount reflects the last pull, not the latest
    /// state.
    /// </summary>
    public interface IWebOrderRefundStatus
    {
        /// <summary>
        /// The date is optional and may be null.
        /// </summary>
        bool Add(long uid, DateTime? dateTime);

        /// <summary>
        /// 获得内存中的退款优惠券数量
        /// 该数量为在线下单拉单成功后的数量，不是最新的数量
        /// </summary>
        /// <returns></returns>
        int GetCount();

        /// <summary>
        /// 删除退款信息
        /// </summary>
        /// <returns></returns>
        bool Delete();
    }
}
