using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.ViewModel.FastScanCouponCode
{
    /// <summary>
    /// A store promotion coupon consumed on a pending order, as a row of the fast-consumed coupon list
    /// (FastConsumeCouponListViewModel), beside the third-party coupons' FastConsumeCouponViewModel: the
    /// coupon's name and code, when and by which cashier it was consumed. Selected rows are handed back as
    /// their CouponInfo and cancelled by the caller in one batch, so the row's own Cancel is the base's.
    /// </summary>
    public class FastConsumePromotionCouponViewModel : FastConsumeItemViewModel
    {
        public FastConsumePromotionCouponViewModel(PendingOrderPromotionCouponCost couponInfo, Cashier cashier)
        {
            CouponInfo = couponInfo;
            var coupon = couponInfo.PromotionCoupon;
            if (coupon != null)
            {
                Caption = coupon.Name;
                Code = coupon.Code;
            }
            if (cashier != null)
            {
                cashierNo = cashier.JobNumber;
                cashierName = cashier.Name;
            }
            consumeDate = couponInfo.ConsumeDate.GetValueOrDefault();
        }

        public PendingOrderPromotionCouponCost CouponInfo { get; }
    }
}
