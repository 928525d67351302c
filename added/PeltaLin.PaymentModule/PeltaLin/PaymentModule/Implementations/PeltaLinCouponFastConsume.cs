using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// The store's own coupon check a bill-pay payment (ObbeVanMaiDanPayment) runs on each store
    /// coupon the bill carries: the coupon service validates the code (PromotionCouponManager, as
    /// the cashier's coupon scan does); a coupon that cannot be used gives the service's reason.
    /// </summary>
    internal class PeltaLinCouponFastConsume
    {
        public bool ValidateCoupon(string code, Customer customer, out PromotionCoupon coupon, out string msg)
        {
            coupon = PosTouch.PromotionCouponManager.ValidateCoupon(SecurityContext.Account, code, out msg);
            return coupon != null;
        }
    }
}
