using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Fast consume lets a coupon be redeemed and paid in one step. It combines the coupon,
    /// scan-code and payment callables so one object can take part in each of those flows.
    /// </summary>
    public interface ICouponUserFastConsume : ICouponCallable, IScanCodeCallable, IPaymentCallable
    {
        /// <summary>
        /// 是否已经通过快捷消费功能支付
        /// </summary>
        bool IsFastConsumePaid { get; }

        /// <summary>
        /// 快捷消费需用到
        /// </summary>
        /// <param name="entrance"></param>
        /// <param name="context"></param>
        /// <param name="code"></param>
        /// <param name="qty"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool FastConsume(PaymentEntrance entrance, PaymentCaculateContext context, string code, int qty, ref ThirdCouponInfo thirdCouponInfo, out string msg);

        /// <summary>
        /// 获取数据，快捷消费功能要用
        /// </summary>
        /// <param name="context"></param>
        /// <param name="code"></param>
        /// <param name="qty"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool FastPrepare(PaymentCaculateContext context, string code, int qty, ref ThirdCouponInfo thirdCouponInfo, out string msg);

        /// <summary>
        /// 使用优惠券支付完之后初始化优惠券的剩余数量
        /// </summary>
        void InitByPaid();
    }
}
