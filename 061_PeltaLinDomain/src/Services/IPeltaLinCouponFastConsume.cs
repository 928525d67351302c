using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// POSPAL卡券快速核销
    /// </summary>
    public interface IPeltaLinCouponFastConsume
    {
        /// <summary>
        /// 优惠券核验(批量)
        /// </summary>
        /// <param name="keyword">卡号</param>
        /// <param name="customer">会员</param>
        /// <param name="couponInfo">优惠券信息</param>
        /// <param name="msg">提示信息</param>
        /// <returns></returns>
        bool OnValidate(string keyword, Customer customer, out PeltaLinCouponInfo couponInfo, out string msg);

        /// <summary>
        /// 优惠券核验
        /// </summary>
        /// <param name="keyword">卡号</param>
        /// <param name="customer">会员</param>
        /// <param name="placeOrderInfo">优惠券下单信息</param>
        /// <param name="msg">提示信息</param>
        /// <returns></returns>
        bool OnValidate(string keyword, Customer customer, out PeltaLinCouponPlaceOrderInfo placeOrderInfo, out string msg);

        /// <summary>
        /// 获取门票适用范围
        /// </summary>
        /// <param name="customer">会员</param>
        /// <param name="couponCode">卡券号</param>
        /// <param name="msg">提示信息</param>
        /// <returns></returns>
        PromotionProductScope GetItemRange(Customer customer, string couponCode, PromotionCoupon coupon, out string msg);

        /// <summary>
        /// 消费 扣卡券
        /// </summary>
        /// <param name="consumeBatchUid">消费批次</param>
        /// <param name="coupons">卡券</param>
        /// <param name="msg">提示信息</param>
        /// <returns></returns>
        bool UseCoupon(long consumeBatchUid, IEnumerable<PromotionCoupon> coupons, out string msg);

        /// <summary>
        /// 获取支付项
        /// </summary>
        /// <param name="paymentEntrance"></param>
        /// <param name="context"></param>
        /// <param name="unpaidAmount"></param>
        /// <returns></returns>
        IEnumerable<TicketPayment> GetPayments(PaymentEntrance paymentEntrance, PaymentCaculateContext context, out decimal unpaidAmount);
    }
}
