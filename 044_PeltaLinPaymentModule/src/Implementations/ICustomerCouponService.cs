using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 会员优惠券服务
    /// </summary>
    interface ICustomerCouponService
    {
        /// <summary>
        /// 通过code查询会员优惠券
        /// </summary>
        /// <param name="customerUniqueTag">会员标识</param>
        /// <param name="curPage">当前支付方式下当前会员的优惠券的开始页</param>
        /// <param name="customer">当前会员对象</param>
        /// <param name="coupons">查询上来的会员优惠券</param>
        /// <param name="hasMore">是否还有更多优惠券</param>
        /// <param name="msg">返回错误信息</param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        bool TryListCouponByCustomer(string customerUniqueTag, int curPage, out Customer customer, out List<CommonCoupon> coupons, out bool hasMore, out string msg, int pageSize);
    }
}
