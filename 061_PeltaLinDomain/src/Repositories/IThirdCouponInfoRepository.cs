/*
 * Reads third-party coupon data for a batch of pending order uids in three shapes: coupon info,
 * coupon cost records, and cost records for table display.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IThirdCouponInfoRepository
    {
        /// <summary>
        /// 根据订单获取第三方优惠信息（这些优惠信息都被记罗辑成了以下信息：满减活动）
        /// </summary>
        /// <param name="pendingOrderUids"></param>
        /// <returns></returns>
        IEnumerable<OrderThirdCouponInfo> GetByPendingOrderUids(IEnumerable<long> pendingOrderUids);

        IEnumerable<PendingOrderCouponCost> GetPendingOrderCouponCostByPendingOrderUids(IEnumerable<long> pendingOrderUids);

        /// <summary>
        /// Takes the same pending order uids as the cost query but returns rows shaped for the
        /// table view.
        /// </summary>
        IEnumerable<PendingOrderCouponCostForTableDisplay> GetPendingOrderCouponCostForTableDisplayByPendingOrderUids(
            IEnumerable<long> pendingOrderUids);
    }
}
