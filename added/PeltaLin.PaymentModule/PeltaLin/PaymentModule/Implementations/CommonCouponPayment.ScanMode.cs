using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// The members the till's coupon payment view model (PosTouch.ViewModels.Payments.CommonCouponPaymentViewModel)
    /// reads, as the Domain's copy of this payment (061 CommonCouponPayment) has them.
    /// </summary>
    public partial class CommonCouponPayment
    {
        /// <summary>
        /// Whether a scan consumes the coupon at once (scan-and-consume) instead of only querying it; this payment
        /// queries the coupon when scanned (SetScanCode) and consumes it when paying, so it is off unless set.
        /// </summary>
        public bool UseScanAndConsumeMode { get; set; }

        /// <summary>The coupon the cashier is confirming or last confirmed.</summary>
        public CommonCoupon CurrentCoupon { get; set; }
    }
}
