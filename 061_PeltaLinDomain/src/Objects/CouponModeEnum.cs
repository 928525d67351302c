namespace PeltaLin.Domain.Objects
{
    public enum CouponModeEnum
    {
        /// <summary>
        /// Values are explicit; 0 is the default coupon mode.
        /// </summary>
        PeltaLin = 0,
        Meituan = 1,
        Obbevan = 2,

        // Coupon origins the fast coupon scan names.
        POSP=10,
        EXTERN_POSP=11,
        THIRD_PARTY=12,
    }
}
