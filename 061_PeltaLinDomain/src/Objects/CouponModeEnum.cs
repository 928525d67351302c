namespace PeltaLin.Domain.Objects
{
    public enum CouponModeEnum
    {
        /// <summary>
        /// Values are explicit; 0 is the default coupon mode.
        /// </summary>
        PeltaLin = 0,
        Meituan = 1,
        Obbevan = 2
    }
}
