using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Events
{
    public partial class HostClientEventArgs
    {
        /// <summary>
        /// The coupon consume recovery record an ExecuteCouponRecovery request acts on.
        /// </summary>
        public long CouponRecoveryRecordUid { get; set; }

        /// <summary>
        /// What an ExecuteCouponRecovery request does with the record (refund or hang).
        /// </summary>
        public CouponRecoveryOperationType CouponRecoveryOperationType { get; set; }
    }
}
